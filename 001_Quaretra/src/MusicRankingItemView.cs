/*
 * Draws one row of a music ranking inside an EnhancedScroller. The rank appears as a medal sprite
 * or as a number. When the row has an entry, it also shows the player's card, flag, profile
 * picture, nickname and score. Data comes from the listener given to SetItem, which
 * RefreshCellView calls with the cell's current dataIndex, so a recycled cell redraws for the
 * index the scroller assigned it.
 */
using Ext.Unity3D.Cdn;
using System;
using UnityEngine;
using EnhancedUI.EnhancedScroller;
using UnityEngine.UI;
using Ext.Unity3D.UI;

namespace Quaretra
{
    public class MusicRankingItemView : EnhancedScrollerCellView
    {
        /// <summary>
        /// Row data; Dispose clears the references and resets ranking to 0 and isEntry to false.
        /// </summary>
        public class Param : IDisposable
        {
            public short ranking;
            public WWWFile.DownloadPath nationPath;
            public WWWFile.DownloadPath profilePath;
            public string nickname;
            public string score;
            public CardSmallView.Param cardParam;
            public bool isEntry;

            public void Dispose()
            {
                ranking = 0;
                nationPath = null;
                profilePath = null;
                nickname = null;
                score = null;

                cardParam = null;

                isEntry = false;
            }
        }
        /// <summary>
        /// Called on every refresh with the cell and its dataIndex; Refresh reads the result
        /// without a null check.
        /// </summary>
        public delegate Param OnEventListener(MusicRankingItemView view, int dataIndex);

        /// <summary>
        /// The first SetItem sets this to true, so later calls only refresh.
        /// </summary>
        [SerializeField]
        private bool isInstantiate;
        [SerializeField]
        private ExpandButton button;
        [SerializeField]
        private CardSmallView card;
        [SerializeField]
        private Image rankingImage;
        [SerializeField]
        private SpritesComponent rankingSprites;
        [SerializeField]
        private Text rankingText;

        [SerializeField]
        private RawImage nation;
        [SerializeField]
        private RawImage profile;
        [SerializeField]
        private Text nickname;
        [SerializeField]
        private Text score;
        [SerializeField]
        private GameObject entry;
        [SerializeField]
        private GameObject noEntry;

        private OnEventListener onEventListener;

        public void SetItem(OnEventListener handler, Action<GameObject> callback = null)
        {
            // On reuse the handler and click callback from the first SetItem stay in place; new
            // ones passed later are ignored.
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
            // Ranks 1, 2 and 3 use sprite indices 0, 1 and 2; from 4 upward the rank is printed,
            // so 12 shows "12". Either way only one of the image and the text stays active.
            if (p.ranking <= 3)
            {
                rankingImage.sprite = rankingSprites.GetSprite(p.ranking - 1);
                rankingImage.gameObject.SetActive(true);
                rankingText.gameObject.SetActive(false);
            }
            else
            {
                rankingText.text = p.ranking.ToString();
                rankingImage.gameObject.SetActive(false);
                rankingText.gameObject.SetActive(true);
            }

            // The rank is drawn whether or not the row has an entry; only the player details
            // depend on isEntry.
            if (p.isEntry)
            {
                if (p.cardParam != null)
                {
                    card.Refresh(p.cardParam);
                    card.gameObject.SetActive(true);
                }
                else
                {
                    // An entry without card data hides the card, so a recycled cell does not show
                    // the previous row's card.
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
            // The flag's container is switched off after both branches, so the nation texture
            // loads but is not shown.
            nation.transform.parent.gameObject.SetActive(false);
        }

        public override void RefreshCellView()
        {
            if (onEventListener != null)
            {
                Refresh(onEventListener(this, dataIndex));
            }
        }
    }
}
