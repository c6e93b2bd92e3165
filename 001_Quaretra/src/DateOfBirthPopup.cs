/*
 * Asks for a date of birth and passes OK on to the base click handling only after
 * UserControl.CheckDateOfBirth accepts the text. When Param.isAutoDisableIfEmpty is set, the OK
 * button stays disabled while fewer than eight characters are typed.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Quaretra
{
    public class DateOfBirthPopup : MessagePopup
    {
        [SerializeField]
        protected RectTransform inputBase;

        [SerializeField]
        private InputField input;

        [SerializeField]
        private Text verify;

        protected override void OnBuild()
        {
            base.OnBuild();

            var param = (Param)this.paramBuffer;

            if (input.placeholder is Text)
            {
                var holder = input.placeholder as Text;
                holder.text = param.inputText;
            }
            if (param.isAutoDisableIfEmpty)
            {
                input.onValueChanged.AddListener(OnCheckEmpty);
            }

            if (param.isAutoDisableIfEmpty)
            {
                // Runs the check once so the button starts disabled for an empty field.
                OnCheckEmpty(string.Empty);
            }

            verify.text = param.verifyText;
        }

        public void OnclickOK(GameObject go)
        {
            if (UserControl.CheckDateOfBirth(input.text))
            {
                OnClick(go);
            }
            else
            {
                var param = new MessagePopup.Param();
                param.title = LocaleControl.GetString(20102030);
                param.message = LocaleControl.GetString(20403255);
                param.btnOkText = LocaleControl.GetString(20404001);

                Open("Popup_Notice_1Btn", param,
                    (pop, btn) =>
                    {
                        // When the listener was added, clearing the field also fires
                        // onValueChanged, which disables OK again.
                        input.text = string.Empty;
                        pop.Close();
                    });
            }
        }

        protected virtual void OnCheckEmpty(string text = "")
        {
            var enable = true;

            // The argument is ignored and input.text is measured instead, so seven characters such
            // as "1234567" disable OK and eight enable it.
            if (input.text.Length < 8)
            {
                enable = false;
            }

            BtnOkEnable = enable;
        }

        public new class Param : MessagePopup.Param
        {
            public ADType adType;
            public string inputText;
            public string verifyText;
            public bool isOkEnable;
            public bool isAutoDisableIfEmpty;

            public Param()
            { }
        }
    }
}
