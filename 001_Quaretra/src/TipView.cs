/*
 * Shows a tip made of an icon and a message after a delay and keeps refreshing its text. Setup
 * fetches the first text through the callback, hides the view and starts the OnLoop coroutine,
 * which a cancel signal guards. Stop clears isSetup, which ends that loop and lets a later Setup
 * start again.
 */
using System.Collections;
using System.Collections.Generic;
using Ext.Async;
using Ext.Unity3D.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Quaretra
{
    public class TipView : View
    {
        [SerializeField]
        protected RectTransform iconBase;
        [SerializeField]
        protected Image icon;

        [SerializeField]
        protected RectTransform messageBase;
        [SerializeField]
        protected Text message;

        private bool isSetup;
        private int setupCount;

        private void Awake()
        {
            isSetup = false;
        }

        public void Setup(float delayTime, float displayTerm, System.Func<string> callback = null)
        {
            if (callback == null) return;
            if (isSetup) return;

            isSetup = true;
            // Each Setup gets a new id, so a loop from an earlier run cancels itself once a newer
            // run has started.
            var id = ++setupCount;

            var text = callback();
            SetText(text);

            Inactive();

            // The signal counts as cancelled once the view is destroyed, stopped or superseded by
            // a newer Setup, or while a restart is in progress.
            var signal = new CancellableSignal(() => this == null || isSetup == false || setupCount != id || Restart.IsRestarting == true);
            Ext.Unity3D.CoroutineTaskManager.AddTask(OnLoop(signal, delayTime, displayTerm, callback));
        }

        public void Stop()
        {
            isSetup = false;
            Inactive();
        }

        private IEnumerator OnLoop(CancellableSignal signal, float delayTime, float displayTerm, System.Func<string> callback)
        {
            if (callback == null) yield break;
            var wfs = new WaitForSeconds(displayTerm);
            if (delayTime > 0)
            {
                yield return new WaitForSeconds(delayTime);
            }
            
            if (CancellableSignal.IsCanceled(signal)) yield break;
            Active();
            // A displayTerm of zero or less shows the tip once with no further updates. Otherwise
            // the callback is called every displayTerm seconds, and an empty result keeps the
            // previous text.
            if (displayTerm > 0f)
            {
                while (true)
                {
                    string text = callback();
                    if (string.IsNullOrEmpty(text) == false)
                    {
                        SetText(text);
                    }
                    yield return wfs;
                    if (CancellableSignal.IsCanceled(signal)) yield break;
                }
            }
        }

        private string SetText(string text)
        {
            if (string.IsNullOrEmpty(text)) return null;
   
            message.text = text;
            // Forcing the size fitter first makes the line count and preferred width below reflect
            // the new text.
            var csf = message.GetComponent<ContentSizeFitter>();
            if ((bool)csf)
            {
                csf.SetLayoutHorizontal();
                csf.SetLayoutVertical();
            }
            float row_height = message.rectTransform.GetHeight() * 0.5f;
            int lines = message.cachedTextGeneratorForLayout.lineCount;
            // With a message height of 100, row_height is 50, and three lines give y = 50 × 0.5 ×
            // 2 = 50; a single line gives 0.
            float y = row_height * 0.5f * (lines - 1);
            
            float icon_width = icon.rectTransform.GetWidth();
            float text_width = message.preferredWidth;
            float full_width = icon_width + text_width;

            // With an icon width of 40 and a text width of 200, the full width is 240 and the x
            // offset is -120 + 40 = -80.
            float icon_x = -full_width * 0.5f + icon_width;
            float text_x = -full_width * 0.5f + icon_width;

            iconBase.SetLocalPositionXY(icon_x, y);
            messageBase.SetLocalPositionX(text_x);

            return text;
        }
    }
}
