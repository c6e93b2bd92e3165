using System;
using UnityEngine;
using UnityEngine.UI;
using Ext.Unity3D.Cdn;

namespace Quaretra
{
    /// <summary>
    /// Lobby button of the collect event: the event item's icon, a mark while the premium box can be
    /// opened, the time until it can be opened again (updated every frame) or the sold-out mark.
    /// </summary>
    public class LobbyCollectEventView : View
    {
        public class Param
        {
            public bool isShow;
            public WWWFile.DownloadPath itemIconPath;
            public bool isOpenAvailable;
            public Func<DateTime> timeFunc;
            public Func<bool> isSoldOut;
            public Func<DateTime> nextOpenTime;
        }

        [SerializeField]
        private RawImage itemIcon;

        [SerializeField]
        private GameObject openAvailable;

        [SerializeField]
        private GameObject soldOut;

        [SerializeField]
        private Text remainingTime;

        private Param param;

        public void Refresh(Param p)
        {
            param = p;

            gameObject.SetActive(p.isShow);
            if (!p.isShow)
            {
                return;
            }

            URLsControl.SetCdnTexture(itemIcon, p.itemIconPath);
            openAvailable.SetActive(p.isOpenAvailable);
            UpdateState();
        }

        private void Update()
        {
            if (null != param)
            {
                UpdateState();
            }
        }

        /// <summary>
        /// The countdown shows while the box is neither openable nor sold out; locale string 117
        /// gets days, hours, minutes and seconds.
        /// </summary>
        private void UpdateState()
        {
            bool isSoldOut = param.isSoldOut();
            soldOut.SetActive(isSoldOut);

            bool isWaiting = !param.isOpenAvailable && !isSoldOut;
            remainingTime.gameObject.SetActive(isWaiting);
            if (isWaiting)
            {
                TimeSpan time = param.nextOpenTime() - param.timeFunc();
                remainingTime.text = LocaleControl.GetString(LocaleCodes.CLOCK_BASE, TimeSpan.Zero < time ? time : TimeSpan.Zero);
            }
        }
    }
}
