using UnityEngine;
using UnityEngine.UI;
using Ext.Unity3D;
using Ext.Unity3D.Cdn;

namespace Quaretra
{
    /// <summary>
    /// One record of the weekly league renewal popup: its slot rank and the rank it moves to, the
    /// music's album and title, and the score. An empty record shows only its texts.
    /// </summary>
    public class LeagueWeeklyRenewalItemView : View
    {
        public class Param
        {
            public string ranking;
            public string afterRanking;
            public string score;
            public bool isEmpty;
            public WWWFile.DownloadPath albumPath;
            public string musicTitle;
        }

        [SerializeField]
        private Text ranking;

        [SerializeField]
        private Text afterRanking;

        [SerializeField]
        private Text score;

        [SerializeField]
        private GameObject music;

        [SerializeField]
        private RawImage album;

        [SerializeField]
        private Text musicTitle;

        /// <summary>Moves the shown rank over to the new one.</summary>
        [SerializeField]
        private Animation changeRankAnim;

        public void Refresh(Param p)
        {
            ranking.text = p.ranking;
            afterRanking.text = p.afterRanking;
            score.text = p.score;

            music.SetActive(!p.isEmpty);
            if (!p.isEmpty)
            {
                URLsControl.SetCdnTexture(album, p.albumPath);
                musicTitle.text = p.musicTitle;
            }
        }

        public void PlayChangeRankShowAnim()
        {
            changeRankAnim.ForcePlay();
        }
    }
}
