/*
 * Shows the mileage popup with the user's weekly and total mileage. When
 * UserControl.IsForcedGetMileage is set, mileage is fetched from the server first and the flag is
 * cleared. The popup then opens whatever response code comes back. Without the flag, the
 * already-held values are shown at once. The tracking event fires on both paths just before the
 * popup opens, and closing it reports resultBuffer through completeCallback.
 */
using System;
using Ext.String;

namespace Quaretra
{
    public class MileagePresenter : IPresenter
    {
        public class Param : IPresenter.Param
        {
        }

        /// <summary>
        /// A shared callback that does nothing. It is passed to Popup.Open as the on-loaded
        /// callback.
        /// </summary>
        private static Popup.OnLoadedCallback onLoadedHandler = (Popup popup) =>
        {
        };

        protected override void OnOpen()
        {
            Action forcedAction = () =>
            {
                TrackingControl.TrackEvent("07_popup", "view_mileage_popup", 1);
                this.OpenMileagePopup();
            };

            if (IsRequest)
            {
                LoadingIndicator.Active (54);

                UserControl.GetMileage((int responseCode) =>
                {
                    LoadingIndicator.Complete();

                    // The flag is cleared before the popup opens, so later opens skip the fetch
                    // until something sets the flag again.
                    UserControl.IsForcedGetMileage = false;

                    if (forcedAction != null)
                    {
                        forcedAction();
                    }
                });
            }
            else
            {
                if (forcedAction != null)
                {
                    forcedAction();
                }
            }
        }

        /// <summary>
        /// True when the mileage values must be fetched from the server before showing them.
        /// </summary>
        private bool IsRequest
        {
            get { return UserControl.IsForcedGetMileage; }
        }

        private void OpenMileagePopup()
        {
            // paramBuffer must hold a MileagePresenter.Param; any other type makes the cast throw
            // InvalidCastException.
            MileagePresenter.Param param = (MileagePresenter.Param)paramBuffer;

            MileagePopup.Param popupParam = new MileagePopup.Param();
            popupParam.title = LocaleControl.GetString(6117, LocaleType.Title);
            popupParam.message = LocaleControl.GetString(6117, LocaleType.Message);
            popupParam.btnOkText = LocaleControl.GetString(6117, LocaleType.Button);
            popupParam.weeklyTitle = LocaleControl.GetString(20403912);
            // Both values are formatted with the comma-separated string extension before they go
            // into the popup.
            popupParam.weeklyValue = UserControl.WeeklyMileage.ToCommaSeparatedStringL();
            popupParam.totalTitle = LocaleControl.GetString(20403913);
            popupParam.totalValue = UserControl.TotalMileage.ToCommaSeparatedStringL();

            Popup.Open("Popup_Mileage", popupParam, (Popup pop, Popup.Result btn) =>
            {
                if (completeCallback != null)
                {
                    completeCallback(resultBuffer);
                }
            }, onLoadedHandler);
        }
    }
}
