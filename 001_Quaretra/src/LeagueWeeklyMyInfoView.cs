using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Quaretra
{
    /// <summary>
    /// The player's part of the weekly league popup: total score, the record slots and the
    /// appointed music's slot.
    /// </summary>
    public class LeagueWeeklyMyInfoView : View
    {
        public class Param
        {
            public string viewTitle;
            public string totalScoreTitle;
            public string totalScore;
            public List<LeagueWeeklyScoreCellView.Param> scoreParams;
            public LeagueWeeklyScoreCellView.Param appointMusicParams;
        }

        [SerializeField]
        private Text viewTitle;

        [SerializeField]
        private Text totalScoreTitle;

        [SerializeField]
        private Text totalScore;

        [SerializeField]
        private List<LeagueWeeklyScoreCellView> scoreCells;

        [SerializeField]
        private LeagueWeeklyScoreCellView appointMusicCell;

        public void Refresh(Param p)
        {
            viewTitle.text = p.viewTitle;
            totalScoreTitle.text = p.totalScoreTitle;
            totalScore.text = p.totalScore;

            // Each slot is named by its record index, which its ready button passes on.
            for (int i = 0; i < scoreCells.Count && i < p.scoreParams.Count; ++i)
            {
                LeagueWeeklyScoreCellView cell = scoreCells[i];
                cell.name = string.Format("{0}", i);
                cell.Refresh(p.scoreParams[i]);
            }

            appointMusicCell.Refresh(p.appointMusicParams);
        }
    }
}
