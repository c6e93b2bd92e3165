/*
 * Shows a help popup with an accordion menu of groups and a scrolling list of help entries for the
 * selected code. OnBuild creates one toggle item per group from the help data and sizes the menu.
 * OnRefresh fills the scroll list and the title for the selected code through the listeners in
 * Param. Callers change the selection with SetSelectedGroup and SetSelectedCode and then refresh
 * again. Child item clicks are reported through itemClickedCallback, and group toggles through the
 * ParentMenu event.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Mina.Wrapper;

namespace Quaretra
{
	public class HelpPopup : Popup
	{
		public class Param : Popup.Param
		{
			public String contentsTitle;
			public int menuCount;
			public int maxChildCount;
			public short selectCode;
			public short selectGroup;
			public HelpListItemListener helpListItemListener;
			public HelpTextHeightListener helpTextHeightListener;
			public ContentsTitleListener contentsTitleListener;
			public Action<HelpPopup, int, bool> itemClickedCallback;
		}

		/// <summary>
		/// Builds the view param for one list row from the selected code and the row index.
		/// </summary>
		public delegate HelpListItemView.Param HelpListItemListener(short code, short index);
		public delegate float HelpTextHeightListener(HelpPopup popup, short code, short index);
		public delegate string ContentsTitleListener(short code);

		public enum TouchEvent
		{
			ParentMenu
		}

		[SerializeField]
		private ToggleGroup menu;
		[SerializeField]
		private HelpParentMenuItemView helpParentItem;
		[SerializeField]
		private RectTransform menuContent;
		[SerializeField]
		private HelpListView contentsScroll;
		[SerializeField]
		private Text contentsTitle;
		[SerializeField]
		private Text tempText;

		private Action<HelpPopup, int, bool> itemClickedCallback;

		private List<HelpParentMenuItemView> parentItems;

		private short selectedGroup;
		private short selectedCode;

		private readonly int parentMenuHeight = 57;
		private readonly int childMenuHeight = 43;

		public HelpListView ContentsScroll
		{
			get { return contentsScroll; }
		}

		public Text TempText
		{
			get { return tempText; }
		}

		protected override void OnBuild()
		{
			base.OnBuild();

			var p = (Param)paramBuffer;

			itemClickedCallback = p.itemClickedCallback;

			selectedGroup = p.selectGroup;
			selectedCode = p.selectCode;

			CreateRankingItems();

			// The height fits every group collapsed plus maxChildCount child rows. For example,
			// with 4 groups and 5 children, 4*57 + 5*43 = 443.
			float meunCountHeight = p.menuCount * parentMenuHeight + p.maxChildCount * childMenuHeight;
            menuContent.SetSizeDeltaHeight(meunCountHeight);

			GameObject UIProfile = GameObject.Find("Popup_Help/Contents/Back/Basics");
			if (UIProfile == null)
				return ;
			var profileImage = UIProfile.GetComponent<Image>();
			if (profileImage == null)
				return ;
			profileImage.sprite = Resources.Load<Sprite>("GoogleFeature/btn_back");
		}

		protected override void OnRefresh()
		{
			base.OnRefresh();

			var p = (Param)paramBuffer;

			// Reloads the display list for the selected group, because building the menu leaves it
			// set to the last group processed.
			HelpDataWrapper.UpdateDisplayList(selectedGroup);

			// The row and height lambdas read selectedCode when the list asks for a row, not when
			// SetSlot is called. The height lambda ignores its own popup and code arguments and
			// passes this popup and selectedCode instead.
			contentsScroll.SetSlot(HelpDataWrapper.GetData(selectedCode).ContentsList.Count,
				(view, index) => { return p.helpListItemListener(selectedCode, (short)index); },
				(popup, code, index) => { return p.helpTextHeightListener(this, selectedCode, index); });

			contentsTitle.text = p.contentsTitleListener(selectedCode);
		}

		protected override void OnClose()
		{
			base.OnClose();

			SoundFx.Play(AssetPathControl.SOUND_BUTTON_CANCEL);
		}

		private void CreateRankingItems()
		{
			if (helpParentItem == null)
				return;

			parentItems = new List<HelpParentMenuItemView>();

			// Creates one menu item per group and names it with the group index, so the toggle
			// handler can recover that index.
			for (short i = 0; i < HelpControl.menuCount; i++)
			{
				GameObject go = GameObject.Instantiate(helpParentItem.gameObject);
				go.name = i.ToString();
				go.transform.SetParent(menu.transform);
				go.transform.localPosition = Vector3.zero;
				go.transform.localScale = Vector3.one;

				HelpParentMenuItemView itemView = go.GetComponent<HelpParentMenuItemView>();
				Toggle toggle = itemView.GetComponent<Toggle>();
				// Reads the group index back from the object name rather than from i, because
				// every lambda in this loop shares the one loop variable and would see its final
				// value.
				toggle.onValueChanged.AddListener((isOn) =>
				{
					itemView.RefreshArrow(isOn);
					if(isOn)
                       DoEvent(TouchEvent.ParentMenu, short.Parse(go.name));
				});

				parentItems.Add(itemView);

				itemView.GetComponent<UIAccordionElement>().group = menu;

				itemView.SetItem(GetMenuItemParam(i), (index) =>
				{
					if (itemClickedCallback != null)
					{
						itemClickedCallback(this, index, true);
					}
				});

				// Only the group selected at build time starts expanded, with its arrow turned and
				// its child group at full scale.
				if (i == selectedGroup)
				{
					itemView.RefreshArrow(true);
					itemView.GetComponent<UIAccordionElement>().isOn = true;
					itemView.ChildItemGroup.transform.localScale = Vector3.one;
				}

				itemView.GetComponent<UIAccordionElement>().SetAccordion();
			}
		}

		private HelpParentMenuItemView.Param GetMenuItemParam(short groupIndex)
		{
			HelpParentMenuItemView.Param param = new HelpParentMenuItemView.Param();

			// DisplayList is read right after UpdateDisplayList(groupIndex), so the codes and
			// titles come from that group. The group title is taken from entry 0, so each group
			// needs at least one entry.
			HelpDataWrapper.UpdateDisplayList(groupIndex);

			param.codes = new List<short>();
			for (int i = 0; i < HelpDataWrapper.DisplayList.Count; i++)
			{
				param.codes.Add(HelpDataWrapper.DisplayList[i].Code);
			}

			param.childTitle = new List<string>();
			for (int i = 0; i < HelpDataWrapper.DisplayList.Count; i++)
			{
				param.childTitle.Add(HelpDataWrapper.DisplayList[i].TabTitle);
			}

			param.selectCode = this.selectedCode;
			param.title = HelpDataWrapper.DisplayList[0].GroupName;
			param.count = HelpDataWrapper.DisplayList.Count;

			return param;
		}

		/// <summary>
		/// Calls Refresh on every created menu item. It does nothing before OnBuild has created the
		/// items, or when helpParentItem was missing.
		/// </summary>
		public void ResetToggle()
		{
			if (parentItems != null)
			{
				for (int i = 0; i < parentItems.Count; i++)
				{
					parentItems[i].Refresh();
				}
			}
		}

		public void SetSelectedCode(short code)
		{
			selectedCode = code;
		}

		public void SetSelectedGroup(short code)
		{
			selectedGroup = code;
		}
	}
}
