using UnityEngine;
using UnityEngine.UI;
using Ext.Unity3D.UI;
using Ext.Unity3D.Cdn;

namespace Quaretra
{
    /// <summary>
    /// One ranking entry of the weekly league result popups: rank (a medal for places 1 to 3),
    /// profile, nation, nickname, score and favorite card, the rank change arrow when
    /// isSetRankingImage is set, and the promote, stay or demote effect chosen by effectIndex.
    /// </summary>
    public class LeagueWeeklyResultItemView : View
    {
        public class Param
        {
            public short ranking;
            public string nickname;
            public bool isMe;
            public string score;
            public bool isZero;
            public WWWFile.DownloadPath profilePath;
            public WWWFile.DownloadPath nationPath;
            public CardSmallView.Param cardParam;
            public bool isSetRankingImage;
            public LeagueWeeklyControl.RankState state;
            /// <summary>0 promote, 1 stay, 2 demote; -1 shows no effect.</summary>
            public int effectIndex = -1;
        }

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

        [SerializeField]
        private GameObject[] effects;

        public void Refresh(Param p)
        {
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

            state.gameObject.SetActive(p.isSetRankingImage);
            if (p.isSetRankingImage)
            {
                state.sprite = stateSprites.GetSprite((int)p.state);
            }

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

            for (int i = 0; i < effects.Length; ++i)
            {
                effects[i].SetActive(i == p.effectIndex);
            }
        }
    }
}
