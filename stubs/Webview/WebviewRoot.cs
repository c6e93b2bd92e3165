// Stand-in for the web-view plug-in's view component (no browser here): keeps the page it was asked to show and whether
// it is shown; nothing is loaded or drawn, so there is no page history to go back in.
using System;
using UnityEngine;

namespace Webview
{
    public class WebviewRoot : MonoBehaviour
    {
        private Action onHide;

        /// <summary>The page last asked for (null before the first Show).</summary>
        public string Url { get; private set; }

        public bool IsShow { get; private set; }

        /// <summary>False: no page is ever navigated, so there is nothing to go back to.</summary>
        public bool CanGoBack { get { return false; } }

        /// <summary>Shows the page; onHide is called once when the view is hidden.</summary>
        public void Show(string url, Action onHide)
        {
            Url = url;
            IsShow = true;
            this.onHide = onHide;
        }

        public void Back()
        {
        }

        public void Hide()
        {
            if (!IsShow)
            {
                return;
            }
            IsShow = false;
            var callback = onHide;
            onHide = null;
            if (callback != null)
            {
                callback();
            }
        }
    }
}
