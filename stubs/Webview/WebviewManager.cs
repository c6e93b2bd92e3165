// Stand-in for the web-view plug-in's entry class (no browser here): pages are shown on the root view set last.
using System;

namespace Webview
{
    public static class WebviewManager
    {
        private static WebviewRoot root;

        public static void SetRoot(WebviewRoot webviewRoot)
        {
            root = webviewRoot;
        }

        public static WebviewRoot GetRoot()
        {
            return root;
        }

        /// <summary>Shows url on the root view; onHide runs when it is hidden. With no root set nothing is shown.</summary>
        public static void Show(string url, Action onHide)
        {
            if (root != null)
            {
                root.Show(url, onHide);
            }
        }
    }
}
