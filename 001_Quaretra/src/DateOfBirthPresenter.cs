/*
 * Asks for a date of birth in an input popup whose OK button starts disabled. When the popup
 * closes with OK, it passes resultBuffer to completeCallback. Then, on any close, it calls Abort
 * on the popup.
 */
using Ext;
using UnityEngine;
using Quaretra.Network.Model.Entity;

using Quaretra;

public class DateOfBirthPresenter : ADPresenter
{
    private bool isSetOn;

    protected override void OnOpen()
    {
        var param = new DateOfBirthPopup.Param();

        param.title = LocaleControl.GetString(20102030);
        param.btnOkText = LocaleControl.GetString(20404001);
        param.btnCancelText = LocaleControl.GetString(20404002);

        param.message = LocaleControl.GetString(20403253);
        param.inputText = LocaleControl.GetString(20403254);
        param.verifyText = LocaleControl.GetString(20403256);
        param.isAutoDisableIfEmpty = true;
        param.isOkEnable = false;


        isSetOn = false;

        Popup.Open("Popup_Input_Bday", param, (pop, btn) =>
        {
            if (btn.isOk)
            {   // 완료버튼을 눌렀으면 팝업 결과 반환
                completeCallback(resultBuffer);
            }
            pop.Abort();
        });
    }
}
