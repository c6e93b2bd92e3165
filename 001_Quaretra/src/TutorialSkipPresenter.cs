/*
 * Asks whether to skip the tutorial after preloading the profile artist's image. OK closes the
 * presenter with false. The other result reports the AutoSync step, and on code 1000 sets the
 * local step and closes with true.
 */
namespace Quaretra {
	public class TutorialSkipPresenter : IPresenter {
		protected override void OnOpen() {
			TutorialSkipPopup.Param p = new TutorialSkipPopup.Param();
			p.message = LocaleControl.GetString((int)LocaleName.POPUP_TUTORIAL_SKIP_TEXT, LocaleControl.LanguageBuiltInType, LocaleType.Message);
			p.skipText = LocaleControl.GetString((int)LocaleName.POPUP_TUTORIAL_SKIP_TEXT, LocaleControl.LanguageBuiltInType, LocaleType.Button, 0);
			p.btnOkText = LocaleControl.GetString((int)LocaleName.POPUP_TUTORIAL_SKIP_TEXT, LocaleControl.LanguageBuiltInType, LocaleType.Button, 1);
			p.artistPath = UserControl.ProfileData.artistData.TutorialArtistImagePath;

			LoadingIndicator.Active(1032);
			PreloadControl.PreloadTexture(p.artistPath, delegate {
				LoadingIndicator.Complete();
				Popup.Open("Popup_Tutorial_Skip", p, delegate (Popup popup, Popup.Result btn) {
					if(btn.isOk) {
						// 튜토리얼 스킵
						Close(false);
					} else {
						// 자동 동기화
						TutorialControl.TutorialStepComplete(TutorialStep.AutoSync, delegate (int resultz) {
							LoadingIndicator.Complete();
							// On any code other than 1000 the presenter stays open and shows the popup again.
							if(resultz == 1000) {
								// The local step advances only after the server accepts it, so a
								// retry through OnOpen starts from unchanged local state.
								UserControl.TutorialStep = TutorialStep.AutoSync;
								Close(true);
							} else {
								// 네트워크 오류
								OnOpen();
							}
						});
					}
				});
			});
		}
	}
}
