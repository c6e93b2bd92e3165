using System;
using UnityEngine;
using UnityEngine.UI;
using Ext.Unity3D.Cdn;
using EnhancedUI.EnhancedScroller;

namespace Quaretra
{
    /// <summary>
    /// One page of the lobby news banner: the news image as a button.
    /// </summary>
    public class LobbyNewsCellView : EnhancedScrollerCellView
    {
        [SerializeField]
        private Button button;

        [SerializeField]
        private RawImage image;

        /// <summary>
        /// The callback gets this page's GameObject, which the news view names by its news index.
        /// </summary>
        public void SetData(WWWFile.DownloadPath path, Action<GameObject> callback)
        {
            URLsControl.SetCdnTexture(image, path);

            button.onClick.RemoveAllListeners();
            button.onClick.AddListener(() =>
            {
                if (null != callback)
                {
                    callback(gameObject);
                }
            });
        }
    }
}
