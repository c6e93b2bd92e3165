/*
 * Shows the help popup once every help image has been preloaded, then serves the popup's content
 * and layout queries and handles its menu and item clicks. OnOpen queues each non-null content
 * image path of every help entry under the "Help" preload group. When the preload finishes, it
 * opens the popup at the requested entry. The popup then calls back into GetHelpListItemParam,
 * GetHelpTextHeight and GetContentsTitle to draw its contents. OnParentMenu and OnClickItem share
 * three flags that decide which button sound plays when a group is picked and its first item then
 * follows.
 */
using Ext.String;
using Mina.Wrapper;
using UnityEngine;
using UnityEngine.UI;

namespace Quaretra
{
	public class HelpPresenter : IPresenter
	{
		/// <summary>
		/// Optional open argument that names the help entry to show first.
		/// </summary>
		public class Param : IPresenter.Param
		{
			public short selectCode;
		}
		
		/// <summary>
		/// Set by OnClickItem when the clicked item is the first entry of the current display list.
		/// </summary>
		private bool isSoundPlay = false;
		/// <summary>
		/// True from an item click until the next parent menu click resets it.
		/// </summary>
		private bool isOnClickItem = false;
		/// <summary>
		/// Set by a parent menu click that stayed silent, so that the next item click plays the
		/// normal sound instead of the small one.
		/// </summary>
		private bool isParentClick = false;

		protected override void OnOpen()
		{
			var helpDatas = HelpDataWrapper.Map.GetEnumerator();
			
			while (helpDatas.MoveNext())
			{
				var helpData = helpDatas.Current.Value;

				for (var i = 0; i < helpData.ContentsCount; i++)
				{
					var helpPath = helpData.ContentsImagePath[i];

					if (helpPath == null) continue;
					
					PreloadControl.AddDownloadPath("Help", helpPath);
				}
			}

			LoadingIndicator.Active(1012);
			PreloadControl.PreloadTexture("Help",
			                              () =>
			                              {
				                              LoadingIndicator.Complete();

				                              var osParam = (Param)paramBuffer;
				                              // With no Param the popup opens at code 0, and that
				                              // entry's group is looked up the same way.
				                              short selectCode = osParam != null ? osParam.selectCode : (short)0;
				                              short selectGroup = HelpDataWrapper.GetData(selectCode).Group;

				                              var param = new HelpPopup.Param();
				                              param.title = LocaleControl.GetString(20403115);
				                              param.selectCode = selectCode;
				                              param.selectGroup = selectGroup;
				                              param.itemClickedCallback = OnClickItem;
				                              // These listeners are queried lazily by the popup,
				                              // so the help data must still be loaded when it
				                              // draws.
				                              param.helpListItemListener = (code, index) => GetHelpListItemParam(code, index);
				                              param.helpTextHeightListener = (pop, code, index) => GetHelpTextHeight(pop, code, index);
				                              param.contentsTitleListener = code => GetContentsTitle(code);
				                              param.menuCount = HelpControl.menuCount;
				                              param.maxChildCount = HelpControl.GetMaxChildCount;

				                              Popup.Open("Popup_Help", param,
				                                         (pop, btn) =>
				                                         {
					                                         Close(true);
				                                         },
				                                         popup =>
				                                         {
					                                         popup.BindEvent(HelpPopup.TouchEvent.ParentMenu,
					                                                         (key, arg) => OnParentMenu((HelpPopup)popup, (short)arg));
				                                         });
			                              });
		}

		private void OnParentMenu(HelpPopup popup, short menuCode)
		{
			// Plays the sound itself unless an item was clicked since the last parent click and
			// that item was not the first in the list. In that case the sound is left to the next
			// item click.
			if (isSoundPlay || !isOnClickItem)
				SoundFx.Play(AssetPathControl.SOUND_BUTTON_NORMAL);
			else
				isParentClick = true;
				
			HelpDataWrapper.UpdateDisplayList(menuCode);
			popup.SetSelectedGroup(menuCode);
			popup.ResetToggle();
			// Selects the first entry of the rebuilt list, so UpdateDisplayList must leave at
			// least one entry for this group.
			popup.SetSelectedCode(HelpDataWrapper.DisplayList[0].Code);
			popup.Refresh();

			isOnClickItem = false;
		}
		
		private void OnClickItem(HelpPopup popup, int code, bool isSound)
		{
			isOnClickItem = true;
			// Compares against the current display list, so clicking the group's first item marks
			// the next parent click as allowed to play its own sound.
			isSoundPlay = (HelpDataWrapper.DisplayList[0].Code == code) ? true : false;
			
			if (isParentClick)
				SoundFx.Play(AssetPathControl.SOUND_BUTTON_NORMAL);
			else
				SoundFx.Play(AssetPathControl.SOUND_BUTTON_SMALL);
			
			isParentClick = false;
			
			popup.SetSelectedCode((short)code);
			popup.Refresh();
		}

		private string GetContentsTitle(short code)
		{
			var data = HelpDataWrapper.GetData(code);

			return data.ContentTitle;
		}

		/// <summary>
		/// Measures the description by putting it into the popup's scratch text and reading its
		/// preferred height. It then adds a fixed 400, so a text 120 high gives 520.
		/// </summary>
		private float GetHelpTextHeight(HelpPopup popup, short code, short index)
		{
			var data = HelpDataWrapper.GetData(code);
			var helpText = LocaleControl.GetString(data.ContentsList[index].description);

			// Overwrites the shared scratch text, so each call measures only the latest
			// description.
			popup.TempText.text = helpText;

			var helpTextHeight = popup.TempText.preferredHeight;

			return 400.0f + helpTextHeight;
		}

		private HelpListItemView.Param GetHelpListItemParam(short code, short index)
		{
			var data = HelpDataWrapper.GetData(code);

			return new HelpListItemView.Param
			{
				image = data.ContentsImagePath[index],
				description = LocaleControl.GetString(data.ContentsList[index].description)
			};
		}
	}
}
