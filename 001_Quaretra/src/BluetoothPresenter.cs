/*
 * Shows the Bluetooth timing popup, where the plus and minus buttons change
 * GameControl.BluetoothDelayTime at once in steps of 0.05. OK keeps the new value, saves it to
 * PlayerPrefs and resumes sound; any other button puts back the value read before the popup
 * opened.
 */
using UnityEngine;
using Mina.Wrapper;

namespace Quaretra {
    public class BluetoothPresenter : IPresenter {
        public BluetoothPresenter() {
        }

        protected override void OnOpen() {
            BluetoothPopup.Param param = new BluetoothPopup.Param();
            // Value saved before opening so that a non-OK button can restore it, e.g. 0.30 moved
            // to 0.40 goes back to 0.30.
            float bluetoothTime = GameControl.BluetoothDelayTime;
            param.title = LocaleControl.GetString(30000010);
            param.contentsText = LocaleControl.GetString(31600072);
            param.btnOkText = LocaleControl.GetString(20404001);
            param.btnCancelText = LocaleControl.GetString(20404002);

            Popup.Open("Popup_BluetoothTiming", param,
                       (pop, btn) => {
                           if (btn.isOk) {
                               SoundControl.BluetoothResume();
                               Toast.Active(LocaleControl.GetString(31600071), ViewControl.ToastTouchable, ViewControl.ToastTime, null);
                               PlayerPrefs.SetFloat("setting_bluetooth_time", GameControl.BluetoothDelayTime);

                               // The volume is set to 0.7 only while BGM is playing.
                               if (BgmPlayer.isBGM) {
                                   BgmPlayer.SetVolume(0.7f, false);
                               }

                               pop.Close();
                           }
                           else {
                               GameControl.BluetoothDelayTime = bluetoothTime;
                           }
                       },
                       popup => {
                           // Plus and minus are bound in the open callback, once the popup
                           // instance exists.
                           popup.BindEvent<BluetoothPopup.EventType>(BluetoothPopup.EventType.Minus, (evt, arg) => OnMinus());
                           popup.BindEvent<BluetoothPopup.EventType>(BluetoothPopup.EventType.Plus, (evt, arg) => OnPlus());
                       });
        }

        void OnMinus() {
            GameControl.BluetoothDelayTime -= 0.05f;
        }

        void OnPlus() {
            GameControl.BluetoothDelayTime += 0.05f;
        }
    }
}
