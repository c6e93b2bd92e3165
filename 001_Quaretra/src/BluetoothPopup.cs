/*
 * Lets the player adjust a Bluetooth audio delay. Minus and Plus raise events, then reread
 * GameControl.BluetoothDelayTime, show it to two decimals and shift the note view 9 units. While
 * the popup is open, background music is muted and SoundControl.IsBluetoothSetting is true. OnBack
 * clears that flag and asks for confirmation before closing.
 */
using UnityEngine;
using UnityEngine.UI;

using Ext;
using Mina.Wrapper;
using Quaretra;

public class BluetoothPopup : MessagePopup
{
    public class Param : MessagePopup.Param
    {
        public string contentsText;
    }

    [SerializeField]
    private Text indexText;

    [SerializeField]
    private Text ContentsText;

    [SerializeField]
    private NoteView noteView;

    public enum EventType
    {
        Minus,
        Plus,
        Exit
    }

    protected override void OnBuild()
    {
        base.OnBuild();

        var param = paramBuffer as Param;

        BgmPlayer.SetVolume(0.0f, false);

        title.text = param.title;
        btnOk.Text = param.btnOkText;
        btnCancel.Text = param.btnCancelText;
        ContentsText.text = param.contentsText;

        // The "0.00" format always shows two decimals; a delay of 0.5 appears as "0.50".
        indexText.text = GameControl.BluetoothDelayTime.ToString("0.00");

        btnOk.gameObject.SetActive(true);
        btnCancel.gameObject.SetActive(true);

        SoundControl.IsBluetoothSetting = true;
    }

    public void OnMinus()
    {
        SoundFx.Play(AssetPathControl.SOUND_BUTTON_SMALL);

        // Below 0.04 the minus step is ignored, so a delay of 0.03 stays unchanged and the sound
        // still plays.
        if (GameControl.BluetoothDelayTime < 0.04f)
        {
            return;
        }

        DoEvent(EventType.Minus);

        indexText.text = GameControl.BluetoothDelayTime.ToString("0.00");

        // The note moves left on minus and right on plus, so its offset tracks the delay value
        // shown.
        noteView.transform.localPosition += Vector3.left * 9f;
    }

    public void OnPlus()
    {
        SoundFx.Play(AssetPathControl.SOUND_BUTTON_SMALL);

        // Only values above 1 are rejected, so a step is still allowed at exactly 1.00.
        if (GameControl.BluetoothDelayTime > 1f)
        {
            return;
        }

        DoEvent(EventType.Plus);

        indexText.text = GameControl.BluetoothDelayTime.ToString("0.00");

        noteView.transform.localPosition -= Vector3.left * 9f;
    }

    public override void OnBack()
    {
        SoundFx.Play(AssetPathControl.SOUND_BUTTON_CANCEL);
        // The flag is cleared before the confirmation opens and set back on Cancel, so it is false
        // only while the player decides.
        SoundControl.IsBluetoothSetting = false;

        var param = new MessagePopup.Param();
        param.title = LocaleControl.GetString(20102030L);
        param.message = LocaleControl.GetString(31600069L);
        param.btnOkText = LocaleControl.GetString(20404001L);
        param.btnCancelText = LocaleControl.GetString(20404002L);
        Open("Popup_Notice_2Btn", param, (pop, btn) =>
            {
                if (btn.isOk)
                {
                    SoundControl.BluetoothResume();

                    // Volume returns to 0.7 only when music is enabled; otherwise it stays at the
                    // 0 set in OnBuild.
                    if (BgmPlayer.isBGM)
                    {
                        BgmPlayer.SetVolume(0.7f, false);
                    }

                    pop.Close();
                    Close();
                }
                else
                {
                    SoundControl.IsBluetoothSetting = true;

                    pop.Close();
                }
            }, null);
    }
}
