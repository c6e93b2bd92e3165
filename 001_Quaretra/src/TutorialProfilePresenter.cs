/*
 * Runs the tutorial profile setup as a chain of popups. The user picks a profile, then either goes
 * straight to a name card preview when the TAIWAN_IS_OPEN config value is true, or picks a nation
 * first and then sees the name card. Confirming the name card sends the chosen profile and nation
 * codes with changeProfileImage, stores them locally on success, and reports the ProfileSetting
 * step; code 1000 closes every popup and the presenter. The selections live in two fields that the
 * click handlers write and the confirm steps read. Each popup's images are preloaded under a group
 * key before it opens, and the previous popup is hidden, then shown again on back or on a failed
 * request.
 */
using System.Collections.Generic;
using static Quaretra.Network.Client;
using Quaretra.Network.Command;
using Ext.Unity3D;
using Mina.Wrapper;

namespace Quaretra {
	public class TutorialProfilePresenter : IPresenter {
		/// <summary>
		/// Both selections start at -1 and only the click handlers change them. Nothing in the
		/// TAIWAN_IS_OPEN branch sets SelectedNationCode, so there it goes to the request as -1.
		/// </summary>
		private long SelectedProfileCode = -1;
		private short SelectedNationCode = -1;

		protected override void OnOpen() {
			TutorialProfilePopup.Param p = new TutorialProfilePopup.Param();
			p.icon = LocaleControl.GetString((int)LocaleName.POPUP_TERMS_AND_PROFILE_TITLE_TEXT, LocaleControl.LanguageBuiltInType, LocaleType.Icon);
			p.title = LocaleControl.GetString((int)LocaleName.POPUP_TERMS_AND_PROFILE_TITLE_TEXT, LocaleControl.LanguageBuiltInType, LocaleType.Title);
			p.message = LocaleControl.GetString((int)LocaleName.POPUP_TERMS_AND_PROFILE_TITLE_TEXT, LocaleControl.LanguageBuiltInType, LocaleType.Message);
			p.btnOkText = LocaleControl.GetString((int)LocaleName.POPUP_TERMS_AND_PROFILE_TITLE_TEXT, LocaleControl.LanguageBuiltInType, LocaleType.Button);
			p.useBtnClose = false;

			List<ProfileDataWrapper.Data> profileDataList = new List<ProfileDataWrapper.Data>();

			// Collects the tutorial profiles in the map's enumeration order; the popup's item
			// indexes refer to positions in this list.
			foreach(KeyValuePair<long, ProfileDataWrapper.Data> iter in ProfileDataWrapper.TutorialMap) {
				ProfileDataWrapper.Data mData = iter.Value;
				profileDataList.Add(mData);
			}

			p.itemCount = profileDataList.Count;
			p.selectedIndex = -1;

			for(int i = 0; i < profileDataList.Count; i++) {
				// Icons are queued under the TutorialProfile key and fetched by the PreloadTexture
				// call with the same key below; the key only has to match on both sides.
				PreloadControl.AddDownloadPath("TutorialProfile", profileDataList[i].IconImagePath);
			}

			p.profileItems = profileDataList;

			// Enables OK only while an item is selected; index -1 means none.
			p.selectCallback = delegate(TutorialProfilePopup popup, int index) {
				SoundFx.Play(AssetPathControl.SOUND_BUTTON_SMALL);
				popup.BtnOkEnable = (index != -1);
			};

			// code is a list index, not a profile code; the profile's own Code is what is stored
			// for the request.
			p.onClickedProfileHandler = delegate(TutorialProfilePopup pop, int code) {
				pop.SetSelectProfile(profileDataList[code].IconImagePath);
				pop.SetSelectName(profileDataList[code].artistData.Name);
				SelectedProfileCode = profileDataList[code].Code;
			};

			p.useBtnClose = false;
			p.onClickedSelectHandler = onClickedProfileSelect;

			SceneControl.IsEnableBackButton = true;
			LoadingIndicator.Active(1029);
			// The popup's result callback is empty: everything after this point runs through
			// onClickedSelectHandler.
			PreloadControl.PreloadTexture("TutorialProfile", delegate {
				LoadingIndicator.Complete();
				Popup.Open("Popup_Tutorial_Profile", p, delegate (Popup pop, Popup.Result btn) {

				});
			});
		}

		/// <summary>
		/// Opens the next popup after a profile is chosen. pop is the profile popup: it is hidden
		/// when the next popup opens and shown again by that popup's back handler or when a request
		/// fails.
		/// </summary>
		private void onClickedProfileSelect(TutorialProfilePopup pop) {
			if(ConfigControl.GetSafe (false, GameConfig.TAIWAN_IS_OPEN)) {
				// 대만
				TutorialNameCardPopup.Param p = new TutorialNameCardPopup.Param();
				p.icon = LocaleControl.GetString((int)LocaleName.POPUP_TERMS_AND_NAMECARD_TITLE_TEXT, LocaleControl.LanguageBuiltInType, LocaleType.Icon);
				p.title = LocaleControl.GetString((int)LocaleName.POPUP_TERMS_AND_NAMECARD_TITLE_TEXT, LocaleControl.LanguageBuiltInType, LocaleType.Title);
				p.message = LocaleControl.GetString((int)LocaleName.POPUP_TERMS_AND_NAMECARD_TITLE_TEXT, LocaleControl.LanguageBuiltInType, LocaleType.Message);
				p.btnOkText = LocaleControl.GetString((int)LocaleName.POPUP_TERMS_AND_NAMECARD_TITLE_TEXT, LocaleControl.LanguageBuiltInType, LocaleType.Button);
				p.useBtnClose = false;
				// GetNameCardParam reads SelectedProfileCode and SelectedNationCode at this
				// moment, so the preview reflects the current selections.
				p.nameCardParam = GetNameCardParam();
				p.onClickedBackHandler = delegate(TutorialNameCardPopup popup) {
					SoundFx.Play(AssetPathControl.SOUND_BUTTON_CANCEL);
					popup.Close();
					pop.Show();
				};

				PreloadControl.AddDownloadPath("NationSelect", p.nameCardParam.profileImage);
				PreloadControl.AddDownloadPath("NationSelect", p.nameCardParam.nameImage);
				PreloadControl.AddDownloadPath("NationSelect", p.nameCardParam.signatureImage);
				PreloadControl.AddDownloadPath("NationSelect", p.nameCardParam.nationImage);

				LoadingIndicator.Active(1030);
				PreloadControl.PreloadTexture("NationSelect", delegate {
					pop.Hide();
					LoadingIndicator.Complete();
					Popup.Open("Popup_Tutorial_Namecard", p, delegate (Popup popup, Popup.Result btn) {
						if(btn.isOk == true) {
							LoadingIndicator.Active(1030);
							// Profile and nation codes go in one request. Local user state changes
							// only after it succeeds, and the tutorial step is reported only after
							// that.
							AccountCommand.changeProfileImage(delegate(NetworkHandler handle) {
								LoadingIndicator.Complete();
								if(handle.isSucceed) {
									UserControl.SetNation(SelectedNationCode);
									UserControl.SetProfile(SelectedProfileCode);
									LoadingIndicator.Active(1030);
									TutorialControl.TutorialStepComplete(TutorialStep.ProfileSetting, delegate (int result) {
										LoadingIndicator.Complete();
										// Only 1000 counts as success; CloseAll clears every popup
										// before the presenter closes.
										if(result == 1000) {
											Popup.CloseAll(true);
											Close(true);
										} else {
											// 네트워크 오류
											pop.Show();
										}
									});
								} else {
									// 네트워크 오류
									pop.Show();
								}
							}, SelectedProfileCode, SelectedNationCode);
						}
					});
				});
			} else {
				// 대만 외
				TutorialNationPopup.Param p = new TutorialNationPopup.Param();
				p.icon = LocaleControl.GetString((int)LocaleName.POPUP_TERMS_AND_NATION_TITLE_TEXT, LocaleControl.LanguageBuiltInType, LocaleType.Icon);
				p.title = LocaleControl.GetString((int)LocaleName.POPUP_TERMS_AND_NATION_TITLE_TEXT, LocaleControl.LanguageBuiltInType, LocaleType.Title);
				p.message = LocaleControl.GetString((int)LocaleName.POPUP_TERMS_AND_NATION_TITLE_TEXT, LocaleControl.LanguageBuiltInType, LocaleType.Message);
				p.btnOkText = LocaleControl.GetString((int)LocaleName.POPUP_TERMS_AND_NATION_TITLE_TEXT, LocaleControl.LanguageBuiltInType, LocaleType.Button);
				p.useBtnClose = false;

				List<NationDataWrapper.Data> nationDataList = new List<NationDataWrapper.Data>();

				// Nation icons go under the ProfileSelect key, while name card images use
				// NationSelect; each group is fetched by the PreloadTexture call with the same
				// key.
				foreach(KeyValuePair<short, NationDataWrapper.Data> iter in NationDataWrapper.Map) {
					NationDataWrapper.Data mData = iter.Value;
					nationDataList.Add(mData);
				}

				p.itemCount = nationDataList.Count;
				p.selectedIndex = -1;

				for(int i = 0; i < nationDataList.Count; i++) {
					PreloadControl.AddDownloadPath("ProfileSelect", nationDataList[i].IconImagePath);
				}

				p.nationItems = nationDataList;

				p.selectCallback = delegate(TutorialNationPopup popup, int index) {
					SoundFx.Play(AssetPathControl.SOUND_BUTTON_SMALL);
					popup.BtnOkEnable = (index != -1);
				};

				// As with profiles, code indexes nationDataList and the nation's Code is stored.
				p.onClickedNationHandler = delegate(TutorialNationPopup popup, int code) {
					popup.SetSelectNation(nationDataList[code].IconImagePath);
					popup.SetSelectNationName(nationDataList[code].Name);
					SelectedNationCode = nationDataList[code].Code;
				};

				// Back from the nation popup returns to the profile popup.
				p.onClickedBackHandler = delegate (TutorialNationPopup popup) {
					SoundFx.Play(AssetPathControl.SOUND_BUTTON_CANCEL);
					popup.Close();
					pop.Show();
				};

				p.onClickedSelectHandler = onClickedNationSelect;

				LoadingIndicator.Active(1030);
				PreloadControl.PreloadTexture("ProfileSelect", delegate {
					pop.Hide();
					LoadingIndicator.Complete();
					Popup.Open("Popup_Tutorial_Nation", p, delegate (Popup popup, Popup.Result btn) {

					});
				});
			}
		}

		/// <summary>
		/// Same name card step as the TAIWAN_IS_OPEN branch of onClickedProfileSelect, reached
		/// after a nation is picked. pop is the nation popup, so back and request failures return
		/// there.
		/// </summary>
		private void onClickedNationSelect(TutorialNationPopup pop) {
			TutorialNameCardPopup.Param p = new TutorialNameCardPopup.Param();
			p.icon = LocaleControl.GetString((int)LocaleName.POPUP_TERMS_AND_NAMECARD_TITLE_TEXT, LocaleControl.LanguageBuiltInType, LocaleType.Icon);
			p.title = LocaleControl.GetString((int)LocaleName.POPUP_TERMS_AND_NAMECARD_TITLE_TEXT, LocaleControl.LanguageBuiltInType, LocaleType.Title);
			p.message = LocaleControl.GetString((int)LocaleName.POPUP_TERMS_AND_NAMECARD_TITLE_TEXT, LocaleControl.LanguageBuiltInType, LocaleType.Message);
			p.btnOkText = LocaleControl.GetString((int)LocaleName.POPUP_TERMS_AND_NAMECARD_TITLE_TEXT, LocaleControl.LanguageBuiltInType, LocaleType.Button);
			p.useBtnClose = false;
			p.nameCardParam = GetNameCardParam();
			p.onClickedBackHandler = delegate(TutorialNameCardPopup popup) {
				SoundFx.Play(AssetPathControl.SOUND_BUTTON_CANCEL);
				popup.Close();
				pop.Show();
			};

			PreloadControl.AddDownloadPath("NationSelect", p.nameCardParam.profileImage);
			PreloadControl.AddDownloadPath("NationSelect", p.nameCardParam.nameImage);
			PreloadControl.AddDownloadPath("NationSelect", p.nameCardParam.signatureImage);
			PreloadControl.AddDownloadPath("NationSelect", p.nameCardParam.nationImage);

			LoadingIndicator.Active(1031);
			PreloadControl.PreloadTexture("NationSelect", delegate {
				pop.Hide();
				LoadingIndicator.Complete();
				Popup.Open("Popup_Tutorial_Namecard", p, delegate (Popup popup, Popup.Result btn) {
					if(btn.isOk == true) {
						LoadingIndicator.Active(73);
						AccountCommand.changeProfileImage(delegate(NetworkHandler handle) {
							LoadingIndicator.Complete();
							if(handle.isSucceed) {
								UserControl.SetNation(SelectedNationCode);
								UserControl.SetProfile(SelectedProfileCode);
								LoadingIndicator.Active(74);
								TutorialControl.TutorialStepComplete(TutorialStep.ProfileSetting, delegate (int result) {
									LoadingIndicator.Complete();
									if(result == 1000) {
										Popup.CloseAll(true);
										Close(true);
									} else {
										// 네트워크 오류
										pop.Show();
									}
								});
							} else {
								// 네트워크 오류
								pop.Show();
							}
						}, SelectedProfileCode, SelectedNationCode);
					}
				});
			});
		}

		/// <summary>
		/// Builds the name card preview from the selected profile and nation and from the user's
		/// nickname, level and condition. When no nation data is found for SelectedNationCode, the
		/// nation image and name stay unset. The card and album images are null, and the four
		/// best-score and most-play texts all take the same locale string.
		/// </summary>
		private NameCardView.Param GetNameCardParam() {
			NameCardView.Param param = new NameCardView.Param();

			ProfileDataWrapper.Data profileData = ProfileDataWrapper.GetData(SelectedProfileCode);
			param.profileImage = profileData.IconImagePath;
			if(profileData != null) {
				param.nameImage = profileData.artistData.NameCardNameImagePath;
				param.signatureImage = profileData.artistData.NameCardSignImagePath;
			}

			param.nickname = UserControl.Nickname;
			param.userTitle = UserLevelDataWrapper.GetData(UserControl.Level).Title;
			param.condition = UserControl.ConditionMessage;

			param.levelIcon = UserControl.LevelData.StarType;
			param.level = UserControl.Level;

			NationDataWrapper.Data nationData = NationDataWrapper.GetData(SelectedNationCode);
			if(nationData != null) {
				param.nationImage = nationData.IconImagePath;
				param.nation = nationData.Name;
			}

			param.card = null;
			param.bestScoreAlbumImage = null;
			param.bestScoreTitle = LocaleControl.GetString(20403123);
			param.bestScoreScore = LocaleControl.GetString(20403123);
			param.mostPlayAlbumImage = null;
			param.mostPlayTitle = LocaleControl.GetString(20403123);
			param.mostPlayCount = LocaleControl.GetString(20403123);

			return param;
		}
	}
}
