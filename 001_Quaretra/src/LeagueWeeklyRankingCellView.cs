using System;
using UnityEngine;
using UnityEngine.UI;
using Ext.Unity3D.UI;
using Ext.Unity3D.Cdn;
using EnhancedUI.EnhancedScroller;

namespace Quaretra
{
    /// <summary>
    /// One row of the weekly league ranking: rank (a medal for places 1 to 3), rank change, profile,
    /// nation, nickname, score and favorite card. The player's own row is highlighted.
    /// </summary>
    public class LeagueWeeklyRankingCellView : EnhancedScrollerCellView
    {
        public class Param
        {
            public short ranking;
            public string nickname;
            public string score;
            public LeagueWeeklyControl.RankState state;
            public bool isMe;
            public bool isUser;
            public bool isZero;
            public WWWFile.DownloadPath profilePath;
            public WWWFile.DownloadPath nationPath;
            public CardSmallView.Param cardParam;
        }

        public delegate Param OnEventListener(LeagueWeeklyRankingCellView view, int dataIndex);

        [SerializeField]
        private Button button;

        [SerializeField]
        private Image rankingImage;

        [SerializeField]
        private SpritesComponent rankingSprites;

        [SerializeField]
        private Text rankingText;

        /// <summary>Rank change arrow, one sprite per RankState.</summary>
        [SerializeField]
        private Image state;

        [SerializeField]
        private SpritesComponent stateSprites;

        [SerializeField]
        private RawImage profile;

        [SerializeField]
        private RawImage nation;

        [SerializeField]
        private Text nickname;

        [SerializeField]
        private Text score;

        /// <summary>Shown instead of the score while it is zero.</summary>
        [SerializeField]
        private GameObject zeroScore;

        [SerializeField]
        private CardSmallView card;

        [SerializeField]
        private GameObject myBackground;

        private OnEventListener onEventListener;
        private Param paramBuffer;

        /// <summary>
        /// This cell's reusable Param; the listener fills it instead of making a new one per row.
        /// </summary>
        public Param GetParam()
        {
            if (null == paramBuffer)
            {
                paramBuffer = new Param();
            }
            return paramBuffer;
        }

        /// <summary>
        /// The passed Param becomes this cell's buffer, as in CardView.
        /// </summary>
        public void Refresh(Param p)
        {
            paramBuffer = p;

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

            state.sprite = stateSprites.GetSprite((int)p.state);

            URLsControl.SetCdnTexture(profile, p.profilePath);
            URLsControl.SetCdnTexture(nation, p.nationPath);
            nickname.text = p.nickname;

            score.text = p.score;
            score.gameObject.SetActive(!p.isZero);
            zeroScore.SetActive(p.isZero);

            card.gameObject.SetActive(null != p.cardParam);
            if (null != p.cardParam)
            {
                card.Refresh(p.cardParam);
            }

            myBackground.SetActive(p.isMe);
        }

        public override void RefreshCellView()
        {
            if (null != onEventListener)
            {
                Refresh(onEventListener(this, dataIndex));
            }
        }

        /// <summary>
        /// The callback gets this row's GameObject and whether the row is a real user (not an NPC).
        /// </summary>
        public void SetItem(OnEventListener handler, Action<GameObject, bool> callback)
        {
            onEventListener = handler;
            RefreshCellView();

            button.onClick.RemoveAllListeners();
            button.onClick.AddListener(() =>
            {
                if (null != callback)
                {
                    callback(gameObject, paramBuffer.isUser);
                }
            });
        }
    }
}
