/*
 * Shows a card upgrade guide: a row of tab buttons, the grade before and after, a notice, and one
 * cell per entry in the param's cellParams. OnBuild fills the tab labels and the notice, and makes
 * the popup the scroller's delegate. OnRefresh highlights the selected tab, sets both grade
 * sprites and picks a layout by entry count. One, two or three entries go into fixed layouts
 * filled by Test, more than three go to the EnhancedScroller, which calls back into the delegate
 * methods, and no entries show the empty text. Taps on tabs and cells are raised as Tab and Card
 * events with the tapped GameObject.
 */
using System;
using System.Collections.Generic;
using EnhancedUI.EnhancedScroller;
using Ext.Async;
using Ext.Unity3D;
using Ext.Unity3D.UI;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Quaretra;

namespace Quaretra
{
	public class CardUpgradeGuidePopup : Popup, IEnhancedScrollerDelegate
	{
		public enum EventType { Tab, Card }

		public class Param : Popup.Param
		{
			public List<string> btnTabText;
			public int tabIndex;
			public string notice;
			public string empty;
			public CardGrade gradeBefore;
			public CardGrade gradeAfter;
			public List<CardUpgradeGuideCellView.Param> cellParams;
		}

		[Serializable]
		public class Layout
		{
			public GameObject gameObject;
			public List<CardUpgradeGuideCellView> cellViews;
		}


		[SerializeField] SpritesComponent gradeSprites;
		/// <summary>
		/// Tab buttons by position. Null entries are skipped everywhere, and the entry at the
		/// param's tabIndex is shown as selected.
		/// </summary>
		[SerializeField] List<ExpandButton> btnTab;
		[SerializeField] Layout layoutOne;
		[SerializeField] Layout layoutTwo;
		[SerializeField] Layout layoutThree;

		/// <summary>
		/// Used only when there are more than three entries. Its cells are created from
		/// cellViewPrefab through GetCellView.
		/// </summary>
		[SerializeField] EnhancedScroller layoutOther;
		[SerializeField] EnhancedScrollerCellView cellViewPrefab;
		/// <summary>
		/// The same size is returned for every scroller cell, whatever the data index.
		/// </summary>
		[SerializeField] float cellViewSize;

		[SerializeField] Image gradeBefore;
		[SerializeField] Image gradeAfter;
		[SerializeField] Text notice; 
		/// <summary>
		/// Left and right scroll indicators. They are visible only in the scroller layout, where
		/// the scroll position toggles them.
		/// </summary>
		[SerializeField] RectTransform left;
		[SerializeField] RectTransform right;
		[SerializeField] Text empty;

		protected override void OnBuild()
		{
			base.OnBuild();

			Param param = (Param)paramBuffer;

			for(int ii = 0; ii < btnTab.Count; ++ii)
			{
				ExpandButton btn = btnTab[ii];

				if(btn == null) continue;
				
				// Buttons beyond the supplied labels keep their existing text, and labels beyond
				// the number of buttons are ignored.
				if(ii < param.btnTabText.Count)
				{
					btn.Text = param.btnTabText[ii];
				}
			}

			notice.text = param.notice;

			// ReloadData in OnRefresh depends on this delegate, because the scroller asks it for
			// the cell count and the cell views.
			layoutOther.Delegate = this;
		}
		
		
		protected override void OnRefresh()
		{ 
			base.OnRefresh();

			
			Param param = (Param)paramBuffer;

			SetTab(param.tabIndex);

			gradeBefore.sprite	= gradeSprites.GetSprite<CardGrade>(param.gradeBefore);
			gradeAfter.sprite	= gradeSprites.GetSprite<CardGrade>(param.gradeAfter);

			List<CardUpgradeGuideCellView.Param> cellParams = param.cellParams;
			
			// A null list and an empty list both fall through to the empty-state branch.
			if(cellParams != null && 0 < cellParams.Count)
			{		
				empty.gameObject.SetActive(false);
			
				// Each case turns on exactly one layout and hides the other three, so a refresh
				// with a different count leaves no stale layout visible. For example, 5 entries
				// take the default branch and show only the scroller.
				switch(cellParams.Count)
				{
				case 1:
					layoutOne.gameObject.SetActive(true);
					layoutTwo.gameObject.SetActive(false);
					layoutThree.gameObject.SetActive(false);
					layoutOther.gameObject.SetActive(false);
					
					left.gameObject.SetActive(false);
					right.gameObject.SetActive(false);
					Test(param, layoutOne);
					break;

				case 2:
					layoutOne.gameObject.SetActive(false);
					layoutTwo.gameObject.SetActive(true);
					layoutThree.gameObject.SetActive(false);
					layoutOther.gameObject.SetActive(false);
					
					left.gameObject.SetActive(false);
					right.gameObject.SetActive(false);

					Test(param, layoutTwo);
					break;

				case 3:
					layoutOne.gameObject.SetActive(false);
					layoutTwo.gameObject.SetActive(false);
					layoutThree.gameObject.SetActive(true);
					layoutOther.gameObject.SetActive(false);

					left.gameObject.SetActive(false);
					right.gameObject.SetActive(false);

					Test(param, layoutThree);
					break;

				default:
					layoutOne.gameObject.SetActive(false);
					layoutTwo.gameObject.SetActive(false);
					layoutThree.gameObject.SetActive(false);
					layoutOther.gameObject.SetActive(true);

					layoutOther.ReloadData();

					// The scroll rect reports its normalized position. The left indicator is
					// hidden only at exactly (0,0) and the right one only at exactly (1,0), so at
					// (0.5,0) both are visible.
					UnityAction<Vector2> onEscapTutorialScroll = (Vector2 pos) =>
					{
						left.gameObject.SetActive(pos != Vector2.zero);
						right.gameObject.SetActive(pos != Vector2.right);
					};

					layoutOther.ScrollRect.onValueChanged.RemoveListener(onEscapTutorialScroll);
					layoutOther.ScrollRect.onValueChanged.AddListener(onEscapTutorialScroll);

					break;
				}
			}
			else
			{
				layoutOne.gameObject.SetActive(false);
				layoutTwo.gameObject.SetActive(false);
				layoutThree.gameObject.SetActive(false);
				layoutOther.gameObject.SetActive(false);

				left.gameObject.SetActive(false);
				right.gameObject.SetActive(false);

				empty.gameObject.SetActive(true);
				empty.text = param.empty;
			}
		}

		/// <summary>
		/// The selected tab gets the active image and full label alpha, and every other non-null
		/// tab gets the inactive image and alpha 0.3. An index outside the list leaves all tabs
		/// inactive.
		/// </summary>
		private void SetTab(int index)
		{
			for(int ii = 0; ii < btnTab.Count; ++ii)
			{
				ExpandButton btn = btnTab[ii];

				if(btn == null) continue;
				
				if(ii == index)
				{
					btn.ActiveButtonImage();
					btn.Label.SetAlpha(1f);
				}
				else
				{
					btn.InActiveButtonImage();
					btn.Label.SetAlpha(0.3f);
				}
			}
		}

		
		/// <summary>
		/// Fills a fixed layout's cell views in order from cellParams. Null views and null params
		/// are skipped, and views past the number of entries keep whatever they showed before. Each
		/// filled cell raises a Card event with its GameObject when tapped.
		/// </summary>
		private void Test(Param param, Layout layout)
		{
			for(int ii = 0; ii < layout.cellViews.Count; ++ii)
			{
				CardUpgradeGuideCellView cv = layout.cellViews[ii];

				if(cv == null) continue;
				
				if(ii < param.cellParams.Count)
				{
					CardUpgradeGuideCellView.Param p = param.cellParams[ii];

					if(p == null) continue;

					cv.SetData(param.cellParams[ii],
						(GameObject go) =>
						{
							DoEvent<EventType>(EventType.Card, go);
						});
				}
			}
		}

		public void OnTab(GameObject go)
		{
			DoEvent<EventType>(EventType.Tab, go);
		}


		#region EnhancedScorller Delegate
		public int GetNumberOfCells(EnhancedScroller scroller)
		{
			Param param = (Param)paramBuffer;
			
			return param.cellParams.Count;
		}
		
		public float GetCellViewSize(EnhancedScroller scroller, int dataIndex)
		{
			return cellViewSize;
		}
		
		/// <summary>
		/// Takes a cell from the scroller for cellViewPrefab, records its data and cell indices,
		/// names it after the data index and fills it from the entry at dataIndex. If the component
		/// is not a CardUpgradeGuideCellView, null is returned unchanged.
		/// </summary>
		public EnhancedScrollerCellView GetCellView(EnhancedScroller scroller, int dataIndex, int cellIndex)
		{
			Param param = (Param)paramBuffer;

			CardUpgradeGuideCellView cellView = scroller.GetCellView(cellViewPrefab) as CardUpgradeGuideCellView;
			
			if (cellView != null)
			{
				cellView.name = dataIndex.ToString();
				cellView.dataIndex = dataIndex;
				cellView.cellIndex = cellIndex;

				cellView.SetData(param.cellParams[dataIndex],
					(GameObject go) =>
					{
				   		DoEvent<EventType>(EventType.Card, go);
					});
			}
			return cellView;
		}
		#endregion
	}
}
