/*
 * Shows a scrollable help text in a popup. Each refresh sets the title, the OK button and the
 * message from Param. It then sizes the scroll content to the message's preferred height plus
 * fixed padding.
 */
using Ext.Unity3D;
using UnityEngine;
using UnityEngine.UI;

namespace Quaretra
{
    public class MyStoreHelpPopup : Popup
    {


        public class Param : Popup.Param
        {
            //==============================================================================
            /// <summary>
            /// 메시지
            /// </summary>
            public string message;
        }

        [SerializeField]
        private Text message = null;

        [SerializeField]
        private float startPosition = 0.0f;
        [SerializeField]
        private float endPosition = 0.0f;

        protected override void OnRefresh()
        {
            base.OnRefresh();

            var p = paramBuffer as Param;
            title.text = p.title;
            btnOk.Text = p.btnOkText;
            message.text = p.message;

            // For example, a start of 40, a text height of 600 and an end of 60 give content 700
            // high, so longer text scrolls further.
            float position = startPosition;
            position += message.preferredHeight;
            position += endPosition;

            scroller.content.SetSizeDeltaHeight(position);
        }

    }
}
