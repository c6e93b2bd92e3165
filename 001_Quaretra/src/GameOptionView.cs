/*
 * Shows the game options screen and turns its controls into events. A caller takes the shared
 * Param from GetParam, fills in its labels and values, and passes it to Refresh, which sets the
 * texts, toggles and button states. User actions come back through the On* handlers. Each one
 * passes a TouchEvent to DoEvent, and toggle handlers also pass the toggle's isOn, or a graphic
 * code. Refresh reads its values only from the Param, except Bluetooth, which comes from
 * GameControl.IsBluetooth.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Quaretra
{
    /// <summary>
    /// 게임옵션 뷰
    /// </summary>
    public class GameOptionView : View
    {
        [Header("Graphic")]
        [SerializeField] private Text graphicTitle;
        /// <summary>
        /// The two toggles act as a Low/High pair, and OnGraphic tells them apart by GameObject
        /// name.
        /// </summary>
        [SerializeField] private Toggle btnGraphicLow;
        [SerializeField] private Toggle btnGraphicHigh;
        [SerializeField] private Text graphicLow;
        [SerializeField] private Text graphicHigh;

        [Header("Notice")]
        [SerializeField] private Text noticeTitle;
        [SerializeField] private Text noticeOn;
        [SerializeField] private Text noticeOff;
        [SerializeField] private ToggleController noticeToggle;

        [Header("FreeGotcha")]
        [SerializeField] private Text freeGotchaTitle;
        [SerializeField] private Text freeGotchaOn;
        [SerializeField] private Text freeGotchaOff;
        [SerializeField] private ToggleController freeGotchaToggle;

        [Header("TouchSync")]
        [SerializeField] private Text touchSyncTitle;
        [SerializeField] private ExpandButton btnTouchSyncAdjust;
        [SerializeField] private ExpandButton btnTouchSyncReset;

        [Header("MusicSync")]
        [SerializeField] private Text musicSyncTitle;
        [SerializeField] private ExpandButton btnMusicSyncMinus;
        [SerializeField] private ExpandButton btnMusicSyncPlus;
        [SerializeField] private Text musicSyncValue;

        [Header("NoteScale")]
        [SerializeField] private Text noteScaleTitle;
        [SerializeField] private ExpandButton btnNoteScaleMinus;
        [SerializeField] private ExpandButton btnNoteScalePlus;
        [SerializeField] private Text noteScaleValue;

        [Header("BGM")]
        [SerializeField] private Text bgmTitle;
        [SerializeField] private Text bgmOn;
        [SerializeField] private Text bgmOff;
        [SerializeField] private ToggleController bgmToggle;

        [Header("Bluetooth")]
        [SerializeField] private ToggleController bluetoothToggle;
        [SerializeField] private Text bluetoothTitle;
        [SerializeField] private Text bluetoothOn;
        [SerializeField] private Text bluetoothOff;

        [Header("EffectSound")]
        [SerializeField] private Text effectSoundTitle;
        [SerializeField] private Text effectSoundOn;
        [SerializeField] private Text effectSoundOff;
        [SerializeField] private ToggleController effectSoundToggle;

        /// <summary>
        /// Label colors for the selected and the unselected graphic option; only the graphic labels
        /// change color.
        /// </summary>
        [SerializeField] private Color focusTextColor;
        [SerializeField] private Color normalTextColor;

        /// <summary>
        /// Passed to DoEvent to tell which control fired. Graphic carries 0 for Low or -1 for High,
        /// and Notice, Gotcha, BGM, EffectSound and Bluetooth carry their toggle's isOn. The rest
        /// carry no value.
        /// </summary>
        public enum TouchEvent
        {
            Graphic,
            Notice,
            TouchSyncAdjust,
            TouchSyncReset,
            MusicSyncMinus,
            MusicSyncPlus,
            NoteScaleMinus,
            NoteScalePlus,
            BGM,
            EffectSound,
            Bluetooth,
            BluetoothSetting,
            Gotcha,
        }

        /// <summary>
        /// Holds the texts and values for one Refresh. A toggle value of 1 maps to isOn false and
        /// any other value to isOn true, while graphicValue -1 selects High and anything else
        /// selects Low.
        /// </summary>
        public class Param : System.IDisposable
        {
            public string graphicTitleText;
            public string graphicLowText;
            public string graphicHighText;
            public int graphicValue;

            public string noticeTitleText;
            public string noticeOnText;
            public string noticeOffText;
            public int noticeValue;

            public string freeGotchaTitleText;
            public string freeGotchaOnText;
            public string freeGotchaOffText;
            public int freeGotchaValue;

            public string touchSyncTitleText;
            public string touchSyncAdjustText;
            public string touchSyncResetText;

            public string musicSyncTitleText;
            public string musicSyncValueText;
            public bool isAbleMusicSyncMinus;
            public bool isAbleMusicSyncPlus;

            public string noteScaleTitleText;
            public string noteScaleValueText;
            public bool isAbleNoteScaleMinus;
            public bool isAbleNoteScalePlus;

            public string bgmTitleText;
            public string bgmOnText;
            public string bgmOffText;
            public int bgmValue;

            public string bluetoothTitleText;
            public string bluetoothOnText;
            public string bluetoothOffText;

            public string effectSoundTitleText;
            public string effectSoundOnText;
            public string effectSoundOffText;
            public int effectSoundValue;

            /// <summary>
            /// Resets the fields listed here to null, 0 or false, so that a reused Param does not
            /// carry those old entries into the next fill.
            /// </summary>
            public void Dispose()
            {
                this.graphicTitleText = null;
                this.graphicLowText = null;
                this.graphicHighText = null;
                this.graphicValue = 0;

                this.noticeTitleText = null;
                this.noticeOnText = null;
                this.noticeOffText = null;
                this.noticeValue = 0;

                this.touchSyncTitleText = null;
                this.touchSyncAdjustText = null;
                this.touchSyncResetText = null;

                this.musicSyncTitleText = null;
                this.musicSyncValueText = null;
                this.isAbleMusicSyncMinus = false;
                this.isAbleMusicSyncPlus = false;

                this.noteScaleTitleText = null;
                this.noteScaleValueText = null;
                this.isAbleNoteScaleMinus = false;
                this.isAbleNoteScalePlus = false;

                this.bgmTitleText = null;
                this.bgmOnText = null;
                this.bgmOffText = null;
                this.bgmValue = 0;

                this.bluetoothTitleText = null;
                this.bluetoothOnText = null;
                this.bluetoothOffText = null;

                this.effectSoundTitleText = null;
                this.effectSoundOnText = null;
                this.effectSoundOffText = null;
                this.effectSoundValue = 0;
            }
        }

        //================================================================================
        // Variable
        //================================================================================
        private Param paramBuffer;

        //================================================================================
        // Function
        //================================================================================
        public Param GetParam()
        {
            // Creates one Param on the first call and hands out that same instance on every later
            // call, after clearing it. A caller must finish with one Param before calling again,
            // because any earlier reference will see the cleared values.
            if (paramBuffer == null)
            {
                return paramBuffer = new Param();
            }
            else
            {
                paramBuffer.Dispose();
                return paramBuffer;
            }
        }

        /// <summary>
        /// 정보 갱신
        /// </summary>
        public void Refresh(Param p)
        {
            this.graphicTitle.text = p.graphicTitleText;
            this.graphicLow.text = p.graphicLowText;
            this.graphicHigh.text = p.graphicHighText;

            this.noticeTitle.text = p.noticeTitleText;
            this.noticeOn.text = p.noticeOnText;
            this.noticeOff.text = p.noticeOffText;
            // A noticeValue of 1 leaves the toggle with isOn false, and 0 or any other value sets
            // it true. The freeGotcha, BGM and effect sound toggles below use the same mapping.
            if (p.noticeValue == 1)
            {
                this.noticeToggle.isOn = false;
            }
            else
            {
                this.noticeToggle.isOn = true;
            }

            this.freeGotchaTitle.text = p.freeGotchaTitleText;
            this.freeGotchaOn.text = p.freeGotchaOnText;
            this.freeGotchaOff.text = p.freeGotchaOffText;
            if (p.freeGotchaValue == 1)
            {
                this.freeGotchaToggle.isOn = false;
            }
            else
            {
                this.freeGotchaToggle.isOn = true;
            }

            // Folds graphicValue into two cases: -1 becomes 0, which selects High, and any other
            // value becomes 1, which selects Low. OnGraphic sends back the matching codes, 0 for
            // Low and -1 for High, so an input of 0 shows Low again.
            int graphicValue = p.graphicValue == -1 ? 0 : 1;
            if (graphicValue == 0)
            {
                // Setting Toggle.isOn raises that toggle's onValueChanged when the value changes,
                // so any handler bound to it also runs during Refresh.
                this.btnGraphicLow.isOn = false;
                this.btnGraphicHigh.isOn = true;
                this.graphicLow.color = this.normalTextColor;
                this.graphicHigh.color = this.focusTextColor;
            }
            else
            {
                this.btnGraphicLow.isOn = true;
                this.btnGraphicHigh.isOn = false;
                this.graphicLow.color = this.focusTextColor;
                this.graphicHigh.color = this.normalTextColor;
            }

            // Bluetooth is read from GameControl.IsBluetooth rather than from the Param, and the
            // sense is inverted: isOn is true when IsBluetooth is false.
            this.bluetoothToggle.isOn = !GameControl.IsBluetooth;
            this.bluetoothTitle.text = p.bluetoothTitleText;
            this.bluetoothOn.text = p.bluetoothOnText;
            this.bluetoothOff.text = p.bluetoothOffText;

            this.touchSyncTitle.text = p.touchSyncTitleText;
            this.btnTouchSyncAdjust.Text = p.touchSyncAdjustText;
            this.btnTouchSyncReset.Text = p.touchSyncResetText;

            this.musicSyncTitle.text = p.musicSyncTitleText;
            this.musicSyncValue.text = p.musicSyncValueText;
            // The caller's flags enable the minus and plus buttons, which lets it disable a step
            // at either end of its range. The values shown are strings already formatted by the
            // caller.
            this.btnMusicSyncMinus.interactable = p.isAbleMusicSyncMinus;
            this.btnMusicSyncPlus.interactable = p.isAbleMusicSyncPlus;

            this.noteScaleTitle.text = p.noteScaleTitleText;
            this.noteScaleValue.text = p.noteScaleValueText;
            this.btnNoteScaleMinus.interactable = p.isAbleNoteScaleMinus;
            this.btnNoteScalePlus.interactable = p.isAbleNoteScalePlus;

            this.bgmTitle.text = p.bgmTitleText;
            this.bgmOn.text = p.bgmOnText;
            this.bgmOff.text = p.bgmOffText;
            if (p.bgmValue == 1)
            {
                this.bgmToggle.isOn = false;
            }
            else
            {
                this.bgmToggle.isOn = true;
            }

            this.effectSoundTitle.text = p.effectSoundTitleText;
            this.effectSoundOn.text = p.effectSoundOnText;
            this.effectSoundOff.text = p.effectSoundOffText;
            if (p.effectSoundValue == 1)
            {
                this.effectSoundToggle.isOn = false;
            }
            else
            {
                this.effectSoundToggle.isOn = true;
            }
        }

        public void OnGraphic(Toggle go)
        {
            // Only a toggle turning on acts, so a change that turns a toggle off raises no event.
            if (go.isOn)
            {
                // Any toggle not named exactly Low is treated as High.
                if (go.gameObject.name == "Low")
                {
                    this.graphicLow.color = this.focusTextColor;
                    this.graphicHigh.color = this.normalTextColor;
                    this.DoEvent(TouchEvent.Graphic, 0);
                }
                else
                {
                    this.graphicLow.color = this.normalTextColor;
                    this.graphicHigh.color = this.focusTextColor;
                    this.DoEvent(TouchEvent.Graphic, -1);
                }
            }
        }

        /// <summary>
        /// The sync and scale buttons send only their TouchEvent, with no value. The view changes
        /// nothing itself, so the value shown changes only when Refresh runs again.
        /// </summary>
        public void OnTouchSyncAdjust()
        {
            this.DoEvent(TouchEvent.TouchSyncAdjust);
        }

        public void OnTouchSyncReset()
        {
            this.DoEvent(TouchEvent.TouchSyncReset);
        }

        public void OnMusicSyncMinus()
        {
            this.DoEvent(TouchEvent.MusicSyncMinus);
        }

        public void OnMusicSyncPlus()
        {
            this.DoEvent(TouchEvent.MusicSyncPlus);
        }

        public void OnNoteScaleMinus()
        {
            this.DoEvent(TouchEvent.NoteScaleMinus);
        }

        public void OnNoteScalePlus()
        {
            this.DoEvent(TouchEvent.NoteScalePlus);
        }

        public void OnNotice()
        {
            // Sends the toggle's current isOn, whose sense is the opposite of noticeValue, since
            // Refresh maps 1 to false.
            this.DoEvent(TouchEvent.Notice, this.noticeToggle.isOn);
        }

        public void OnFreeGotcha()
        {
            this.DoEvent(TouchEvent.Gotcha, this.freeGotchaToggle.isOn);
        }

        public void OnBGM()
        {
            this.DoEvent(TouchEvent.BGM, this.bgmToggle.isOn);
        }

        public void OnEffectSound()
        {
            this.DoEvent(TouchEvent.EffectSound, this.effectSoundToggle.isOn);
        }

        public void OnBluetooth()
        {
            // Sends isOn as it is; by Refresh's mapping, it is true when GameControl.IsBluetooth
            // was false.
            this.DoEvent(TouchEvent.Bluetooth, this.bluetoothToggle.isOn);
        }

        public void OnBluetoothSetting()
        {
            // Sends no value, unlike the Bluetooth toggle.
            this.DoEvent(TouchEvent.BluetoothSetting);
        }
    }
}
