using UnityEngine;
using UnityEngine.UI;
using Ext.Unity3D.Cdn;

namespace Quaretra
{
    /// <summary>
    /// One weekly league record slot: the album, title and score of the music played there, or the
    /// no-entry text while the slot is empty.
    /// </summary>
    public class LeagueWeeklyScoreCellView : View
    {
        public class Param
        {
            public string musicTitle;
            public string score;
            public bool isClear;
            public WWWFile.DownloadPath albumPath;
            public string noEntryText;
        }

        [SerializeField]
        private GameObject entry;

        [SerializeField]
        private RawImage album;

        [SerializeField]
        private Text musicTitle;

        [SerializeField]
        private Text score;

        [SerializeField]
        private Text noEntry;

        public void Refresh(Param p)
        {
            entry.SetActive(p.isClear);
            noEntry.gameObject.SetActive(!p.isClear);

            if (p.isClear)
            {
                URLsControl.SetCdnTexture(album, p.albumPath);
            }
            musicTitle.text = p.musicTitle;
            score.text = p.score;
            noEntry.text = p.noEntryText;
        }
    }
}
