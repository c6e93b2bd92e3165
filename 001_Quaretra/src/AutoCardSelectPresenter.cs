/*
 * Opens the auto-equip options popup with localized labels and saves the chosen options when a
 * button is pressed. Every button press writes the four selected indices to
 * InventoryControl.AutoOptionSetting, non-OK buttons included, while only OK closes the presenter.
 */
using UnityEngine;

namespace Quaretra {
    public class AutoCardSelectPresenter : IPresenter {
        public AutoCardSelectPresenter() {
        }

        protected override void OnOpen() {
            base.OnOpen();
            AutoCardSelectPopup.Param param = new AutoCardSelectPopup.Param();
            param.popupTitle = LocaleControl.GetString(20403224);
            param.gradeSelectTitle = LocaleControl.GetString(20403225);
            param.gradeSubTitle = LocaleControl.GetString(20403226);

            param.cardQualityTitle = LocaleControl.GetString(20403227);

            param.limitedThemeTitle = LocaleControl.GetString(20403230);

            param.cardLevelTitle = LocaleControl.GetString(20403231);

            // The label arrays hold three grade options and two options each for quality, level
            // and limited theme.
            param.gradeToggle = new string[] { LocaleControl.GetString(20403232), LocaleControl.GetString(20403233), LocaleControl.GetString(20403234) };
            param.cardQualityToggle = new string[] { LocaleControl.GetString(20403228), LocaleControl.GetString(20403229) };
            param.cardQualitysubText = LocaleControl.GetString(20403239);
            param.cardLevelToggle = new string[] { LocaleControl.GetString(20403237), LocaleControl.GetString(20403238) };
            param.limitedToggle = new string[] { LocaleControl.GetString(20403235), LocaleControl.GetString(20403236) };
            param.btnOK = LocaleControl.GetString(20404001);
            param.btnCancel = LocaleControl.GetString(20404002);

            Popup.Open("Popup_Auto_Equip", param,
                        (pop, btn) => {
                            // The callback's popup is cast to AutoCardSelectPopup to read its
                            // selected indices, and the options are saved before the OK check.
                            AutoCardSelectPopup popup = (AutoCardSelectPopup)pop;
                            InventoryControl.AutoOptionSetting(popup.gradeSelectIndex, popup.cardQualityIndex, popup.limitedThemeIndex, popup.cardLevelIndex);

                            if (btn.isOk) {
                                Close(true);
                            }
                        },
                        result => {
                        });
        }
    }
}
