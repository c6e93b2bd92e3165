/*
 * Shows one hall-of-fame row inside an EnhancedScroller. The album art and music title are always
 * drawn, while the player's card, flag, profile picture, nickname and score appear only when the
 * row has an entry. The row keeps no data of its own. RefreshCellView asks the listener given to
 * SetItem for a Param for the current dataIndex and passes it to Refresh, so a recycled cell
 * redraws for whatever index the scroller gave it.
 */
using Ext.Unity3D.Cdn;
using System;
using UnityEngine;
using EnhancedUI.EnhancedScroller;
using UnityEngine.UI;

namespace Quaretra
{
    public class HallOfFameItemView : EnhancedScrollerCellView
    {
        /// <summary>
        /// Plain data for one row, filled by the listener; Dispose only clears the references and
        /// resets isEntry to false.
        /// </summary>
        public class Param : IDisposable
        {
            public WWWFile.DownloadPath albumPath;
            public string musicTitle;
            public WWWFile.DownloadPath nationPath;
            public WWWFile.DownloadPath profilePath;
            public string nickname;
            public string score;
            public CardSmallView.Param cardParam;
            public bool isEntry;

            public void Dispose()
            {
                albumPath = null;
                musicTitle = null;

                nationPath = null;
                profilePath = null;
                nickname = null;
                score = null;

                cardParam = null;

                isEntry = false;
            }
        }
        /// <summary>
        /// Called on every refresh with the cell and its dataIndex; the returned Param must not be
        /// null, since Refresh reads its fields without a check.
        /// </summary>
        public delegate Param OnEventListener(HallOfFameItemView view, int dataIndex);

        /// <summary>
        /// The first SetItem sets this to true; later calls skip storing the handler and rewiring
        /// the button.
        /// </summary>
        [SerializeField]
        private bool isInstantiate;
        [SerializeField]
        private ExpandButton button;
        [SerializeField]
        private CardSmallView card;
        [SerializeField]
        private RawImage album;

        [SerializeField]
        private RawImage nation;
        [SerializeField]
        private RawImage profile;
        [SerializeField]
        private Text nickname;
        [SerializeField]
        private FlowTitle musicTitle;
        [SerializeField]
        private Text score;
        [SerializeField]
        private GameObject entry;
        [SerializeField]
        private GameObject noEntry;

        private OnEventListener onEventListener;

        public void SetItem(OnEventListener handler, Action<GameObject> callback = null)
        {
            // On reuse the cell keeps the handler and click callback from its first SetItem, so a
            // different handler or callback passed later has no effect.
            if (isInstantiate)
            {
                RefreshCellView();
                return;
            }
            isInstantiate = true;
            onEventListener = handler;
            RefreshCellView();

            // Runtime listeners are cleared first so only this callback is attached to the button.
            button.onClick.RemoveAllListeners();
            button.onClick.AddListener(() =>
            {
                if (callback != null)
                    callback(this.gameObject);
            });
        }
        
        /// <summary>
        /// 갱신
        /// </summary>
        public void Refresh(Param p)
        {
            URLsControl.SetCdnTexture(album, p.albumPath);
            musicTitle.SetText(p.musicTitle);

            if (p.isEntry)
            {
                // An entry without card data hides the card, so a recycled cell does not keep
                // showing the previous row's card.
                if (p.cardParam != null)
                {
                    card.Refresh(p.cardParam);
                    card.gameObject.SetActive(true);
                }
                else
                {
                    card.gameObject.SetActive(false);
                }

                URLsControl.SetCdnTexture(nation, p.nationPath);
                URLsControl.SetCdnTexture(profile, p.profilePath);
                nickname.text = p.nickname;

                score.text = p.score;
                
                entry.SetActive(true);
                noEntry.SetActive(false);
            }
            else
            {
                entry.SetActive(false);
                noEntry.SetActive(true);
            }
            // The flag's parent is switched off after either branch, so the nation texture is
            // loaded but its container stays hidden.
            nation.transform.parent.gameObject.SetActive(false);
        }

        public override void RefreshCellView()
        {
            // Until SetItem supplies a listener, a refresh from the scroller does nothing.
            if (onEventListener != null)
            {
                Refresh(onEventListener(this, dataIndex));
            }
        }
    }
}
