/*
 * Shows the exit-confirmation popup with a banner image and quits the app when OK is pressed. The
 * banner comes from a Korean or a default extra resource and is preloaded behind a loading
 * indicator. The popup opens only once that preload finishes. Clicking the banner runs
 * OnClickImage, which resolves a configured link and opens it outside the app after a short delay.
 */
using System;

using Quaretra;

using Quaretra.Network.Model.Entity;
using UnityEngine.Networking;

namespace Quaretra
{
    public class ExitPresenter : IPresenter
    {
        public class Param : IPresenter.Param
        {
        }

        protected override void OnOpen()
        {
            var param = (Param)paramBuffer;

            var popupParam = new ExitPopup.Param();
            popupParam.title = LocaleControl.GetString(23, LocaleType.Title, 0);
            popupParam.message = LocaleControl.GetString(23, LocaleType.Message, 0);
            popupParam.btnOkText = LocaleControl.GetString(23, LocaleType.Button, 0);
            popupParam.btnCancelText = LocaleControl.GetString(23, LocaleType.Button, 1);

            Language lang = (Language)LocaleControl.LanguageCode;
            // Korean uses the KOR banner resource and every other language the ENG one; a missing
            // resource leaves imagePath null, which is still passed to PreloadTexture.
            switch (lang)
            {
                case Language.Korean:
                    var temp_data_kor = ExtraResourceDataWrapper.GetData(ExtraResourceCodes.EXIT_POPUP_BANNER_IMAGE_KOR);
                    if (temp_data_kor != null)
                        popupParam.imagePath = temp_data_kor.DownloadPath;
                    else
                        popupParam.imagePath = null;
                    break;
                default:
                    var temp_data_eng = ExtraResourceDataWrapper.GetData(ExtraResourceCodes.EXIT_POPUP_BANNER_IMAGE_ENG);
                    if (temp_data_eng != null)
                        popupParam.imagePath = temp_data_eng.DownloadPath;
                    else
                        popupParam.imagePath = null;
                    break;
            }


            LoadingIndicator.Active(1011);
            PreloadControl.PreloadTexture(popupParam.imagePath, () =>
            {
                LoadingIndicator.Complete();
                Popup.Open("Popup_Exit", popupParam, (pop, btn) =>
                {
                    // Only OK quits; any other close just dismisses the popup.
                    if (btn.isOk)
                    {
                        SystemControl.Quit();
                    }
                }, (popup) => {
                    popup.BindEvent(ExitPopup.EVENT.Image, (evt, arg) => { OnClickImage(); });
                });
            });

            

            
        }


        private void OnClickImage()
        {
            string url;
            // The English setting reads one config link and every other language another; an empty
            // value makes the click do nothing.
            if (LocaleControl.LanguageBuiltInType == Language.English)
            {
                // 대만 페이스북
                url = ConfigControl.GetSafe(string.Empty, GameConfig.SUPERSTAR_BTS_TAIWAN_FACEBOOK);
            }
            else
            {
                // 일본 트위터
                url = ConfigControl.GetSafe(string.Empty, GameConfig.SUPERSTAR_BTS_TWITTER);
            }

            if (!string.IsNullOrEmpty(url))
            {
                long urlId;
                // A purely numeric value is taken as a URLsControl id and replaced by that entry's
                // Url when one is found; otherwise the value is used as it is.
                if (long.TryParse(url, out urlId))
                {
                    var temp = URLsControl.Find(urlId);
                    if (temp != null)
                    {
                        url = temp.Url;
                    }
                }

                LoadingIndicator.Active(5002);

                TrackingControl.TrackEvent("07_popup", "Popup_Exit", "ImageClick");

                // After a half-second wait the indicator is cleared, and the link is normalized by
                // ToURI and opened with Application.OpenURL.
                Wait.Active(0.5f, true, (data) => {
                    LoadingIndicator.Complete();
                    url = Ext.String.CheckUri.ToURI(url);
                    UnityEngine.Application.OpenURL(url);
                });
            }
        }
    }
}
