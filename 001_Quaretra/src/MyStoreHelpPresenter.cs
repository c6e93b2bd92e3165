/*
 * Opens the store help popup, with its title and OK text from locale entry 6203 and its message
 * from the open event's DescLocale2. OK plays the normal sound and closes the popup.
 */
namespace Quaretra
{
    using UnityEngine;
    using Mina.Wrapper;

    public class MyStoreHelpPresenter : IPresenter
    {
        protected override void OnOpen()
        {
            MyStoreHelpPopup.Param param = new MyStoreHelpPopup.Param();
            param.title = LocaleControl.GetString(6203, LocaleType.Title);
            param.message = LocaleControl.GetString(MyStoreControl.GetOpenEventData().DescLocale2);
            param.btnOkText = LocaleControl.GetString(6203, LocaleType.Button);

            Popup.Open("Popup_MyShop_Help", param, (pop, btn) =>
            {
                if (btn.isOk)
                {
                    SoundFx.Play(AssetPathControl.SOUND_BUTTON_NORMAL);
                    pop.Close();
                }
                else
                {
                    // Any other button only plays the cancel sound and leaves the popup open.
                    SoundFx.Play(AssetPathControl.SOUND_BUTTON_CANCEL);
                }
            });
        }
    }
}
