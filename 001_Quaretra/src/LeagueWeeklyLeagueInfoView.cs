using System;
using UnityEngine;
using UnityEngine.UI;

namespace Quaretra
{
    /// <summary>
    /// League part of the weekly league popup: the class, the time left until the league ends, the
    /// first place and the ranking list below it.
    /// </summary>
    public class LeagueWeeklyLeagueInfoView : LeagueView
    {
        [SerializeField]
        private Text remainingTime;

        [SerializeField]
        private LeagueWeeklyRankingCellView topRanking;

        [SerializeField]
        private LeagueWeeklyRankingListView rankingListView;

        public LeagueWeeklyRankingCellView TopRanking
        {
            get { return topRanking; }
        }

        public LeagueWeeklyRankingListView RankingListView
        {
            get { return rankingListView; }
        }

        /// <summary>
        /// Locale string 117 gets days, hours, minutes and seconds.
        /// </summary>
        public void UpdateRemainingTime(TimeSpan time)
        {
            remainingTime.text = LocaleControl.GetString(LocaleCodes.CLOCK_BASE, time);
        }

        /// <summary>
        /// The league has ended: no time is left.
        /// </summary>
        public void SetEndTime()
        {
            UpdateRemainingTime(TimeSpan.Zero);
        }
    }
}
