/*
 * Fills one record row. With an entry, it loads the nation and profile images from the CDN, shows
 * the nickname and the formatted score, and hides the no-entry panel. Without one, it shows only
 * the no-entry panel with its header.
 */
using UnityEngine;

using Ext.Unity3D;
using Ext.Unity3D.Cdn;
using Ext.String;

using UnityEngine.UI;

namespace Quaretra
{
    /// <summary>楽曲クリア報酬バナー画面</summary>
    public class RecordView : View
    {
        [SerializeField]
        private GameObject entry;
        [SerializeField]
        private RawImage profile;
        [SerializeField]
        private RawImage nation;
        [SerializeField]
        private Text nickname;
        [SerializeField]
        private Text score;

        [SerializeField]
        private GameObject noEntry;

        [SerializeField]
        private Text noEntryHeader;

        /// <summary>
        /// Data for Refresh: the entry fields are read only when isEntry is true, and noEntryHeader
        /// only when it is false.
        /// </summary>
        public class Param
        {
            public bool isEntry;
            public WWWFile.DownloadPath nationPath;
            public WWWFile.DownloadPath profilePath;
            public string nickname;
            public int score;
            public string noEntryHeader;
        }


        public void Refresh(Param param)
        {
            // param is dereferenced first, so a null param throws a NullReferenceException.
            if(param.isEntry)
            {
                this.entry.SetActive(true);

                URLsControl.SetCdnTexture(this.nation, param.nationPath, null, null, true, true, null);
                URLsControl.SetCdnTexture(this.profile, param.profilePath, null, null, true, true, null);
                this.nickname.text = param.nickname;
                score.text = param.score.ToCommaSeparatedStringI(3);

                this.noEntry.SetActive(false);
            }
            else
            {
                this.entry.SetActive(false);

                this.noEntry.SetActive(true);
                this.noEntryHeader.text = param.noEntryHeader;
            }

            nation.transform.parent.gameObject.SetActive(false);
        }
    }
}
