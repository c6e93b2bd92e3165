/*
 * Shows a notice image from its Param with a "today" toggle; toggle changes and image clicks are
 * raised as EVENT values through DoEvent.
 */
using Ext.Unity3D.Cdn;
using UnityEngine;
using UnityEngine.UI;

namespace Quaretra
{
    /// <summary>
    /// お知らせポップアップ
    /// </summary>
    public class NoticePopup : MessagePopup
    {
        public class Param : MessagePopup.Param
        {
            public WWWFile.DownloadPath imagePath;
        }

        public enum EVENT
        {
            Today,
            Image
        }

        //--------------------------------------------------------------------------
        [SerializeField] private RawImage image;
        [SerializeField] private Toggle todayToggle;

        //---------------------------------------------------------------------------
        protected override void OnBuild()
        {
            base.OnBuild();

            var p = (Param)paramBuffer;

            // Reset on each build so every showing starts unchecked.
            todayToggle.isOn = false;

            URLsControl.SetCdnTexture(image, p.imagePath);
        }

        protected override void OnClose()
        {
            // Any close that passes through OnClose reports isOk false.
            retBuffer.isOk = false;

            base.OnClose();
        }

        //------------------------------------------------------------
        public void OnTodayCheck()
        {
            // The toggle state goes with the event; the popup closes only when the toggle was just
            // checked, and unchecking keeps it open.
            var result = DoEvent(EVENT.Today, todayToggle.isOn);
            if (todayToggle.isOn)
            {
                Close();
            }
        }

        public void OnClickImage()
        {
            var result = DoEvent(EVENT.Image);
        }
    }
}
