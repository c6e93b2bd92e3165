/*
 * Shows a header, message and stack trace stacked top-down. Each text is placed by the preferred
 * heights of the texts above it, and the scroll content is sized to fit all three.
 */
using Ext.Unity3D.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Quaretra
{
    public class DebugPopup : Popup
    {
        [SerializeField]
        private RectTransform content;

        [SerializeField]
        private Text header;

        [SerializeField]
        private Text message;

        [SerializeField]
        private Text stackTrace;

        [SerializeField]
        private float padding;

        protected override void OnBuild()
        {
            base.OnBuild();

            var param = (Param)this.paramBuffer;

            var setHeight = 0f;

            header.text = param.header;
            message.text = param.message;
            stackTrace.text = param.stackTrace;

            // Positions grow more negative going down. With a header of 40, padding of 10 and a
            // message of 100, the message sits at -50 and the stack trace at -160.
            setHeight -= header.preferredHeight;
            setHeight -= padding;
            message.rectTransform.SetAnchoredPositionY(setHeight);

            setHeight -= message.preferredHeight;
            setHeight -= padding;
            stackTrace.rectTransform.SetAnchoredPositionY(setHeight);

            var contentHeight = 0f;
            contentHeight += header.preferredHeight;
            contentHeight += padding;
            contentHeight += message.preferredHeight;
            contentHeight += padding;
            // A stack trace of 200 would then make the content 360 high, with no padding after the
            // last text.
            contentHeight += stackTrace.preferredHeight;

            content.SetHeight(contentHeight);
        }

        public new class Param : Popup.Param
        {
            public string header;
            public string message;
            public string stackTrace;

            public Param()
            { }
        }
    }
}
