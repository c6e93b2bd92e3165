/*
 * Shows or hides the collect-event reward line on the result screen. When Param.isShow is set,
 * Init loads the item icon from its CDN path and writes the count; otherwise the whole object is
 * deactivated, and the icon and count keep their earlier values.
 */
using Ext.Unity3D.Cdn;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Quaretra
{
    public class ResultCollectEventView : View
    {
        public class Param : IDisposable
        {
            public bool isShow;
            public WWWFile.DownloadPath itemIconPath;
            public string itemCount;

            public void Dispose()
            {
                this.isShow = false;
                this.itemIconPath = null;
                this.itemCount = null;
            }
        }

        [SerializeField]
        RawImage collectEventItemIcon;

        [SerializeField]
        Text collectEventItemGetCount;

        #region QuickiAPI
        public void Init(Param param)
        {
            if (param.isShow == true)
            {
                URLsControl.SetCdnTexture(this.collectEventItemIcon, param.itemIconPath, null, null, true);
                this.collectEventItemGetCount.text = param.itemCount;
            }

            this.gameObject.SetActive(param.isShow);
        }
        #endregion
    }
}
