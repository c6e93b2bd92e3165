/*
 * Explains why a profile cannot be used. It preloads the icon of the profile given in Param, then
 * opens a popup whose message is the caller's text and whose title and button come from locale
 * entry 6045. Leaving the popup does nothing.
 */
namespace Quaretra
{
    using UnityEngine;

    public class ProfileUnavailablePresenter : IPresenter
    {
        public new class Param : IPresenter.Param
        {
            public long profileCode; // 프로파일 코드
            public string text; // 텍스트
        }

        protected override void OnOpen()
        {           

            // Throws InvalidCastException if paramBuffer holds a different Param type.
            var param = (Param) paramBuffer;
            var data = ProfileDataWrapper.GetData(param.profileCode);

            LoadingIndicator.Active(1025);

            PreloadControl.PreloadTexture(data.IconImagePath, () =>
            {
                LoadingIndicator.Complete();

                ProfileUnavailablePopup.Param _param = new ProfileUnavailablePopup.Param();
                _param.title = LocaleControl.GetString(6045, LocaleControl.LanguageBuiltInType, LocaleType.Title);
                _param.message = param.text;
                _param.btnOkText = LocaleControl.GetString(6045, LocaleControl.LanguageBuiltInType, LocaleType.Button);
                _param.profilePath = data.IconImagePath;

                Popup.Open("Popup_Profile_Unavailable", _param, (pop, btn) => // 팝업 나갈 때
                {
                });
            });
        }
    }
}
