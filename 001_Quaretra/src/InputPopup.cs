/*
 * Extends the message popup with an array of input fields that a Param object configures. OnBuild
 * hides every field, then reactivates and empties each one. It then wires per-index value-changed
 * and end-edit callbacks from the Param arrays and applies default limits, text and placeholder
 * text. With auto-disable on, each edit re-runs an empty check that enables OK only while every
 * field holds text. On OK, an optional validation callback supplies the click result, and OnClose
 * strips the field listeners that OnBuild added.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Quaretra
{
    public class InputPopup : MessagePopup
    {
        [SerializeField]
        protected RectTransform inputBase;

        [SerializeField]
        private InputField[] input;
        
        /// <summary>
        /// Param arrays are matched to input fields by index. Null entries and entries beyond the
        /// field count are skipped, so a shorter array configures only the leading fields.
        /// </summary>
        public new class Param : MessagePopup.Param
        {
            public DefaultInput[] defaultInputValues = null;

            public Action<InputPopup, string>[] updateListeners = null;
            public Action<InputPopup, string>[] endEditListeners = null;

            public Func<InputPopup, bool> validCheckListener = null;

            public Action<InputPopup> onClikedBackListener = null;

            public bool isAutoDisableIfEmpty = false;
        }

        public struct DefaultInput
        {
            public int characterLimit;
            public string text;
            public string placeHolder;
        }

        /// <summary>
        /// Reads and writes message slot 1 of the base popup, whereas the input shortcuts below use
        /// field 0.
        /// </summary>
        public string VerifyString
        {
            get { return GetMessageString(1); }
            set { SetMessageString(1, value); }
        }

        public InputField Input
        {
            get { return GetInputField(0); }
        }

        public string InputString
        {
            get { return GetInputString(0); }
            set { SetInputString(0, value); }
        }

        public int InputCount
        {
            // Counts serialized slots, including null ones, and is zero when the array itself is
            // missing.
            get { return (null != this.input) ? this.input.Length : 0; }
        }

        protected override void OnBuild()
        {
            base.OnBuild();
            
            var param = this.paramBuffer as Param;

            // Hides all fields first; the loop below reactivates each non-null one, so the net
            // effect resets visibility and text.
            this.ClearInputFields();

            for (int index = 0; index < this.input.Length; index++)
            {
                InputField field = this.GetInputField(index);
                if (null == field) continue;

                field.text = string.Empty;

                field.gameObject.SetActive(true);
                // Listeners added in OnBuild are removed only in OnClose.
                if (param.isAutoDisableIfEmpty)
                {
                    field.onValueChanged.AddListener(OnCheckEmpty);
                }
            }

            if (null != param.updateListeners)
            {
                for (int index = 0; index < param.updateListeners.Length; index++)
                {
                    var listner = param.updateListeners[index];
                    if (null == listner) continue;

                    InputField field = GetInputField(index);
                    if (null == field) continue;

                    // The lambda captures the loop-local listener, so each field calls its own
                    // callback with this popup and the new text.
                    field.onValueChanged.AddListener((str) => listner(this, str));
                }
            }
            
            if (null != param.endEditListeners)
            {
                for (int index = 0; index < param.endEditListeners.Length; index++)
                {
                    var listener = param.endEditListeners[index];
                    if (null == listener) continue;

                    InputField field = GetInputField(index);
                    if (null == field) continue;

                    field.onEndEdit.AddListener((str) => listener(this, str));
                }
            }

            // init default input value
            if (null != param.defaultInputValues)
            {
                // Holds each field's placeholder cast to Text while its text is replaced.
                Text defaultText = null;

                for (int index = 0; index < param.defaultInputValues.Length; index++)
                {
                    InputField field = this.GetInputField(index);
                    if (null == field) continue;

                    // reset
                    DefaultInput input = param.defaultInputValues[index];

                    // Unity's InputField treats a limit of 0 as unlimited, which is what a
                    // default-constructed DefaultInput supplies.
                    field.characterLimit = input.characterLimit;
                    field.text = input.text;

                    // The placeholder text is replaced only when one is given and the field's
                    // placeholder graphic is a Text; otherwise the prefab's placeholder stays.
                    if (null != input.placeHolder && null != field.placeholder && field.placeholder is Text)
                    {
                        defaultText = field.placeholder as Text;
                        defaultText.text = input.placeHolder;
                    }
                }
            }

            // 강제로 체크 한번 해서 Disable
            if (param.isAutoDisableIfEmpty)
            {
                // The empty check otherwise runs only on value changes, so one direct call sets
                // the OK state for the initial contents.
                OnCheckEmpty();
            }
        }

        protected override bool OnClickOverride(GameObject go)
        {
            // Only an OK press consults the validation listener, and its result is returned as is.
            // Any other button, or a missing listener, yields true.
            if (this.retBuffer.isOk)
            {
                Param param = this.paramBuffer as Param;
                if (null != param.validCheckListener)
                {
                    return param.validCheckListener(this);
                }
            }
            
            return true;
        }

        protected override void OnClose()
        {
            base.OnClose();

            // Only listeners are removed; fields stay active and keep their text until the next
            // OnBuild.
            for (int index = 0; index < input.Length; index++)
            {
                InputField field = GetInputField(index);
                if (null == field) continue;
                
                field.onValueChanged.RemoveAllListeners();
                field.onEndEdit.RemoveAllListeners();
            }
        }

        public override void OnBack()
        {
            // The caller's back callback runs before the base back handling.
            this.OnClickBack();
            base.OnBack();
        }

        public InputField GetInputField(int index)
        {
            if (null != this.input && 0 <= index && index < this.input.Length)
                return this.input[index];
            return null;
        }

        public string GetInputString(int index)
        {
            // The Unity object truth test also treats destroyed fields as missing. Out-of-range
            // indexes and missing fields yield an empty string, not null.
            if (null != this.input && 0 <= index && index < this.input.Length && this.input[index])
                return this.input[index].text;
            return string.Empty;
        }

        public void SetInputString(int index, string value)
        {
            // Out-of-range indexes and missing fields are ignored without error.
            if (null != this.input && 0 <= index && index < this.input.Length && this.input[index])
            {
                this.input[index].text = value;
            }
        }

        public void ClearInputFields()
        {
            if (null != this.input)
            {
                for (int i = 0; i < this.input.Length; i++)
                {
                    InputField field = this.input[i];
                    if (null != field)
                    {
                        field.gameObject.SetActive(false);
                    }
                }
            }
        }
        
        public void OnClickBack()
        {
            var param = this.paramBuffer as Param;
            if (null != param.onClikedBackListener)
            {
                param.onClikedBackListener(this);
            }
        }

        /// <summary>
        /// The default parameter lets this serve as an onValueChanged handler and as a direct call.
        /// The text argument is ignored, and every field is re-read each time.
        /// </summary>
        protected virtual void OnCheckEmpty(string text = "")
        {
            bool flag = true;

            for (int index = 0; index < this.input.Length; index++)
            {
                InputField field = this.GetInputField(index);
                if (null == field) continue;

                // One blank field is enough to stop the loop and disable OK. Null slots are
                // skipped, so if every slot is null, OK is enabled.
                if (string.IsNullOrEmpty(field.text))
                {
                    flag = false;
                    break;
                }
            }
            
            this.BtnOkEnable = flag;
        }
    }
}
