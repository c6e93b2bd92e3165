/*
 * Lets the player pick a display language from those that are open. After the server accepts the
 * change, the current scene is reopened. GetLanguageParam builds the choices in a fixed order,
 * each with a fixed language code from 0 to 6, so a list position and a language code differ
 * whenever an earlier language is closed. selectedLanguageIndex holds a list position: it is set
 * from the current LanguageCode on open, replaced on each tap, and turned back into a code only
 * when OK is pressed.
 */
using System.Collections.Generic;
using UnityEngine;
using Wrapper = Mina.Wrapper;

namespace Quaretra
{
	public class SelectLanguagePresenter : IPresenter
	{
		public class Param : IPresenter.Param
		{
		}

		private int selectedLanguageIndex = 0;

		protected override void OnOpen()
		{
			SelectLanguagePopup.Param param = new SelectLanguagePopup.Param();
			param.title = LocaleControl.GetString( (int)VirtualTableIndex.Select_Language, LocaleControl.LanguageBuiltInType, LocaleType.Title );
			param.message = LocaleControl.GetString( (int)VirtualTableIndex.Select_Language, LocaleControl.LanguageBuiltInType, LocaleType.Message );
			param.btnOkText = LocaleControl.GetString( (int)VirtualTableIndex.Select_Language, LocaleControl.LanguageBuiltInType, LocaleType.Button );
			param.btnCancelText = LocaleControl.GetString( (int)VirtualTableIndex.Select_Language, LocaleControl.LanguageBuiltInType, LocaleType.Button, 1 );
			param.languageParams = GetLanguageParam();
			// Finds the list position whose code matches the current language; with Korean closed
			// and LanguageCode 2, Spanish is at position 1. If nothing matches, the earlier value
			// stays, which is 0 on first open.
			for (int i = 0; i < param.languageParams.Count; i++)
			{
				if (param.languageParams[i].languageInfo.languageIndex == LocaleControl.LanguageCode)
				{
					selectedLanguageIndex = i;
				}
			}
			Popup.Open("Popup_Select_Language", param,
				(pop, btn)=>{
					// A request is sent only for OK with a different language; cancelling or
					// keeping the current language changes nothing.
					if (btn.isOk && param.languageParams[selectedLanguageIndex] != null)
					{
						short index = (short)param.languageParams[selectedLanguageIndex].languageInfo.languageIndex;
						if (LocaleControl.LanguageCode != index)
						{
							RequestChangeLanguage(index);
						}
					}
				},
				(popup) => {
					SelectLanguagePopup selectLanguagePopup = (SelectLanguagePopup)popup;
					// Binding happens in the open callback, once the popup exists, and each item
					// tap reports its list position as an int.
					selectLanguagePopup.LanguageView.BindEvent<SelectLanguagePopup.EventType>(SelectLanguagePopup.EventType.Button, (evt, arg)=>{
						OnSelect( selectLanguagePopup, (int)arg);
					});
				});
		}

		private void OnSelect(SelectLanguagePopup popup, int index)
		{
			Wrapper.SoundFx.Play(AssetPathControl.SOUND_BUTTON_SMALL);
			selectedLanguageIndex = index;
		}

		private void RequestChangeLanguage(short language)
		{
			LoadingIndicator.Active((int)VirtualTableIndex.Change_Language);
			// Only ResponseCode.OK is handled; any other code ends the loading indicator and
			// leaves the language and scene unchanged.
			UserControl.ChangeLanguage(language, responseCode => {
				LoadingIndicator.Complete();
				switch(responseCode)
				{
					case ResponseCode.OK:
						// The local code is switched before the scene is reopened.
						LocaleControl.LanguageCode = language;

						// The current scene is reopened, except that the Result scene is replaced
						// by the Lobby.
						SceneControl.SCENE_TYPE openSceneType = SceneControl.SceneId;
						if (SceneControl.SceneId == SceneControl.SCENE_TYPE.Result)
							openSceneType = SceneControl.SCENE_TYPE.Lobby;

						LoadingIndicator.Active((int)VirtualTableIndex.PreLoading);
						if (SceneControl.SceneId == SceneControl.SCENE_TYPE.Lobby)
							BackgroundImage.Instance.CoverLayout();	// 백그라운드 다시 로딩
						// The presenter closes only after the scene has opened and the top view
						// text has been refreshed.
						SceneControl.OpenScene(openSceneType, () =>
						{
							ViewControl.RefreshTopViewText();
							Close(true);
						});
						break;
				}
			});
		}

		/// <summary>
		/// Adds one entry per open language in the order Korean, English, Spanish, Portuguese,
		/// Arabic, Turkish, Indonesian. Codes 0 to 6 follow that order whether or not earlier
		/// languages were added, and the list is empty if none are open.
		/// </summary>
		private List<SelectLanguageItemView.StaticParam> GetLanguageParam()
		{
			List<SelectLanguageItemView.StaticParam> list = new List<SelectLanguageItemView.StaticParam>();
			if (LocaleControl.IsOpenLanguage(Language.Korean))
			{
				SelectLanguageItemView.StaticParam param = new SelectLanguageItemView.StaticParam();
				param.languageInfo = new SelectLanguageItemView.LanguageInfo();
				param.languageInfo.languageText = LocaleControl.GetString((int)VirtualTableIndex.Language_Korean);
				param.languageInfo.languageIndex = 0;
				list.Add(param);
			}
			if (LocaleControl.IsOpenLanguage(Language.English))
			{
				SelectLanguageItemView.StaticParam param = new SelectLanguageItemView.StaticParam();
				param.languageInfo = new SelectLanguageItemView.LanguageInfo();
				param.languageInfo.languageText = LocaleControl.GetString((int)VirtualTableIndex.Language_English);
				param.languageInfo.languageIndex = 1;
				list.Add(param);
			}
			if (LocaleControl.IsOpenLanguage(Language.Spanish))
			{
				SelectLanguageItemView.StaticParam param = new SelectLanguageItemView.StaticParam();
				param.languageInfo = new SelectLanguageItemView.LanguageInfo();
				param.languageInfo.languageText = LocaleControl.GetString((int)VirtualTableIndex.Language_Spanish);
				param.languageInfo.languageIndex = 2;
				list.Add(param);
			}
			if (LocaleControl.IsOpenLanguage(Language.Portuguese))
			{
				SelectLanguageItemView.StaticParam param = new SelectLanguageItemView.StaticParam();
				param.languageInfo = new SelectLanguageItemView.LanguageInfo();
				param.languageInfo.languageText = LocaleControl.GetString((int)VirtualTableIndex.Language_Portuguese);
				param.languageInfo.languageIndex = 3;
				list.Add(param);
			}
			if (LocaleControl.IsOpenLanguage(Language.Arabic))
			{
				SelectLanguageItemView.StaticParam param = new SelectLanguageItemView.StaticParam();
				param.languageInfo = new SelectLanguageItemView.LanguageInfo();
				param.languageInfo.languageText = LocaleControl.GetString((int)VirtualTableIndex.Language_Arabic);
				param.languageInfo.languageIndex = 4;
				list.Add(param);
			}
			if (LocaleControl.IsOpenLanguage(Language.Turkish))
			{
				SelectLanguageItemView.StaticParam param = new SelectLanguageItemView.StaticParam();
				param.languageInfo = new SelectLanguageItemView.LanguageInfo();
				param.languageInfo.languageText = LocaleControl.GetString((int)VirtualTableIndex.Language_Turkish);
				param.languageInfo.languageIndex = 5;
				list.Add(param);
			}
			if (LocaleControl.IsOpenLanguage(Language.Indonesian))
			{
				SelectLanguageItemView.StaticParam param = new SelectLanguageItemView.StaticParam();
				param.languageInfo = new SelectLanguageItemView.LanguageInfo();
				param.languageInfo.languageText = LocaleControl.GetString((int)VirtualTableIndex.Language_Indonesian);
				param.languageInfo.languageIndex = 6;
				list.Add(param);
			}
			return list;
		}
	}
}
