using System;
using UnityEngine;
using UnityEngine.UI;

namespace Quaretra
{
    /// <summary>
    /// Lobby button of the player's store event: shown while the event runs, with the new mark and
    /// the time until the store changes, updated every frame.
    /// </summary>
    public class LobbyMyStoreView : View
    {
        public class Param
        {
            public bool isShow;
            public bool isNewMark;
            public Func<DateTime> timeFunc;
            public Func<DateTime> nextOpenTime;
        }

        [SerializeField]
        private GameObject newMark;

        [SerializeField]
        private Text remainingTime;

        private Param param;

        public void Refresh(Param p)
        {
            param = p;

            gameObject.SetActive(p.isShow);
            newMark.SetActive(p.isNewMark);
            UpdateRemainingTime();
        }

        private void Update()
        {
            if (null != param)
            {
                UpdateRemainingTime();
            }
        }

        /// <summary>
        /// Locale string 117 gets days, hours, minutes and seconds; a passed time shows zero.
        /// </summary>
        private void UpdateRemainingTime()
        {
            TimeSpan time = param.nextOpenTime() - param.timeFunc();
            remainingTime.text = LocaleControl.GetString(LocaleCodes.CLOCK_BASE, TimeSpan.Zero < time ? time : TimeSpan.Zero);
        }
    }
}
