/*
 * Lets the user pick between two language buttons and reports the choice on OK. OnBuild records
 * the starting language, loads two fonts from Resources, locates and repositions the buttons,
 * relabels them and calls Refresh. A button press only forwards a Language to the caller's
 * updateCallback. The public Refresh sets nextLanguage, highlights the matching button, swaps
 * fonts on the scene's Text objects and enables OK. On OK the result records the chosen language
 * and whether it differs from the start; closing hands font selection to Startup.
 */
using Ext.Unity3D;
using UnityEngine;
using UnityEngine.UI;
using Ext.String;

namespace Quaretra
{
    public class LanguagePopup : Popup
    {
        public new class Param : Popup.Param
        {
            public string message;
            public Language language;

            public System.Action<LanguagePopup, Language> updateCallback;
        }

        /// <summary>
        /// Cleared back to unchanged and Language.None, so a reused result carries no earlier
        /// choice.
        /// </summary>
        public new class Result : Popup.Result
        {
            public bool isChanged = false;
            public Language language = Language.None;

            public override void Clear()
            {
                base.Clear();

                this.isChanged = false;
                this.language = Language.None;
            }
        }

        [SerializeField]
        private ExpandButton btnEnglish;
        [SerializeField]
        private ExpandButton btnKorean;

        [SerializeField]
        private Text text;

        /// <summary>
        /// prevLanguage stays at the value passed in, while nextLanguage follows every Refresh; the
        /// two are compared on OK.
        /// </summary>
        private Language prevLanguage;
        private Language nextLanguage;
        /// <summary>
        /// False until a language is known, from Param or from a button press; while it is false,
        /// Refresh keeps OK disabled and the close button hidden.
        /// </summary>
        private bool isSelected;

        Font newFont;
        Font newFontTW;

        [SerializeField]
        private Color32 basicColor;

        private enum STATE
        {
            koKR, enUS
        }

        protected override void OnBuild()
        {
            base.OnBuild();

            var param = this.paramBuffer as Param;

            this.text.text = param.message;

            this.prevLanguage = param.language;
            this.nextLanguage = param.language;

            if (Language.None != param.language)
            {
                this.isSelected = true;
            }
            else
            {
                this.isSelected = false;
            }
            
            //폰트 추가
            newFont = Resources.Load("Fonts/NotoSansCJKjp-Regular") as Font;
            newFontTW = Resources.Load("Fonts/NotoSansCJKtc-DemiLight") as Font;



            var content = this.ContentsBaseTransform;
            Transform trEnglish = content.Find("Language/English");
            // The serialized button references are overwritten by lookups at fixed child paths, so
            // the contents transform must contain Language/English and Language/Korean.
            btnEnglish = trEnglish.FindComponent<ExpandButton>();
            btnEnglish.transform.SetLocalPositionY(-48);
            Transform trKorean = content.Find("Language/Korean");
            btnKorean = trKorean.FindComponent<ExpandButton>();
            btnKorean.transform.SetLocalPositionY(29);


            btnEnglish.Text = "繁体中文";
            btnKorean.Text = "日 本 語";

            // Calling Refresh with the starting language makes the initial highlight and OK state
            // match the Param.
            this.Refresh(this.nextLanguage);
        }

        protected override bool OnClickOverride(GameObject go)
        {
            if (this.retBuffer.isOk)
            {
                Result result = this.retBuffer as Result;
                // isChanged and language are written only on OK; other buttons leave the cleared
                // result.
                result.isChanged = !(this.prevLanguage == this.nextLanguage);
                result.language = this.nextLanguage;
            }

            return true;
        }

        /// <summary>
        /// Supplies the derived Result so the cast in OnClickOverride succeeds.
        /// </summary>
        protected override Popup.Result AllocResultType()
        {
            return new Result();
        }

        public void Refresh(Language language, string message = "")
        {
            this.nextLanguage = language;

            // Both buttons are first reset to blue with the basic text color, and only the
            // selected one is then turned cyan with white text.
            this.btnEnglish.SetButtonType(ExpandButton.ButtonType.Blue);
            this.btnEnglish.TextColor = this.basicColor;
            this.btnKorean.SetButtonType(ExpandButton.ButtonType.Blue);
            this.btnKorean.TextColor = this.basicColor;

            if (false == this.isSelected)
            {
                this.BtnOkEnable = false;
                this.BtnCloseVisible = false;
            }
            else
            {
                // The Language value is cast to the private STATE enum, so matching goes by
                // underlying integer. A value of 0 takes the koKR branch and 1 the enUS branch;
                // any other value highlights nothing but still enables OK.
                switch ((STATE)language)
                {
                    case STATE.koKR:
                        this.btnKorean.SetButtonType(ExpandButton.ButtonType.Cyan);
                        this.btnKorean.TextColor = Color.white;
                        SwitchFontToMatchLangaugeOption(Language.Korean);
                        break;

                    case STATE.enUS:
                        this.btnEnglish.SetButtonType(ExpandButton.ButtonType.Cyan);
                        this.btnEnglish.TextColor = Color.white;
                        SwitchFontToMatchLangaugeOption(Language.English);
                        break;
                }

                // An empty message keeps the current text.
                if(!string.IsNullOrEmpty(message))
                {
                    this.text.text = message;
                }
            
                this.BtnOkEnable = true;
            }
        }

        /// <summary>
        /// Scans the Text objects found in the scene and replaces one loaded font with the other,
        /// matching by font asset name. Texts using any other font are left alone.
        /// </summary>
        private void SwitchFontToMatchLangaugeOption(Language languageCode)
        {
            switch (languageCode)
            {
                case Language.Korean:
                    Text[] foundTextElements = FindObjectsOfType<Text>();
                    int switchCount = 0;
                    foreach (Text text in foundTextElements)
                    {
                        if (text.font.name == "NotoSansCJKtc-DemiLight")
                        {
                            text.font = newFont;
                            switchCount += 1;
                        }
                    }
                    break;

                case Language.English:
                    Text[] foundTextElements2 = FindObjectsOfType<Text>();
                    int switchCount2 = 0;
                    foreach (Text text in foundTextElements2)
                    {
                        if (text.font.name == "NotoSansCJKjp-Regular")
                        {
                            text.font = newFontTW;
                            switchCount2 += 1;
                        }
                    }
                    break;

                default:
                    break;
            }
        }

        public void OnSelect(GameObject go)
        {
            var param = this.paramBuffer as Param;

            this.isSelected = true;

            // Only the caller's callback is invoked here; the highlight changes only if that
            // callback calls Refresh. isSelected becomes true even when go matches neither button.
            if (go == this.btnEnglish.gameObject)
            {
                if (null != param.updateCallback)
                { 
                param.updateCallback(this, Language.English);
                    
                }
            }
            else if (go == this.btnKorean.gameObject)
            {
                if (null != param.updateCallback)
                { 
                    param.updateCallback(this, Language.Korean);
                }
            }
        }
        protected override void OnClose()
        {
            base.OnClose();

            // Runs after the base close, since the font switch above changes Text objects outside
            // this popup.
            Startup.SwitchFontToMatchLangaugeSetting(false); 
        }
    }
}
