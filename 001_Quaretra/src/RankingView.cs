/*
 * Fills one leaderboard row of an EnhancedScroller list from a Param: a rank badge or number, an
 * optional card, nation and profile images, nickname, score and a rank-change mark. GetParam hands
 * out one reused Param per cell, and Refresh keeps the param it receives as that buffer, so the
 * next GetParam call resets the very object last shown. Subclasses extend the row through
 * OnRefresh, which runs after every field is set.
 */
using Ext.Unity3D;
using Ext.Unity3D.Cdn;
using Ext.Unity3D.UI;
using System;
using UnityEngine;
using UnityEngine.UI;
using Ext.String;

namespace Quaretra{
    public class RankingView : EnhancedUI.EnhancedScroller.EnhancedScrollerCellView {
        /// <summary>
        /// Row data; state picks the rank-change mark, and isZero swaps the score text for a bar.
        /// </summary>
        public class Param : System.IDisposable {
            public short ranking;
            public WWWFile.DownloadPath nationPath;
            public WWWFile.DownloadPath profilePath;
            public string nickname;
            public string score;
            public CardSmallView.Param cardParam;

            public bool isMe;
            public bool isZero;
            public bool isSetRankingImage;
            public LeagueWeeklyControl.RankState state;

            #region IDisposable

            /// <summary>
            /// Resets state to RankState.Up and every other field to its default value.
            /// </summary>
            public virtual void Dispose() {
                this.ranking = 0;
                this.nationPath = null;
                this.profilePath = null;
                this.nickname = null;
                this.score = null;
                this.cardParam = null;
                this.isMe = false;
                this.isZero = false;
                this.isSetRankingImage = false;
                this.state = LeagueWeeklyControl.RankState.Up;
            }

            #endregion

        }

        /// <summary>
        /// Reset to false in Awake; nothing else in this class reads or writes it.
        /// </summary>
        [SerializeField]
        public bool isInstantiate;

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
        private Color32 meColor;

        [SerializeField]
        private Color32 basicColor;

        [SerializeField]
        private Image me;

        [SerializeField]
        private Image mark;
        [SerializeField]
        private SpritesComponent markSprites;

        [SerializeField]
        private Image zeroBar;

        protected Param paramBuffer;

        public ExpandButton Button {
            get { return this.button; }
        }

        public Image RankingImage {
            get { return this.rankingImage; }
        }

        public Text Score {
            get { return this.score; }
        }

        public Text Nickname {
            get { return this.nickname; }
        }

        public Text RankingText {
            get { return this.rankingText; }
        }

        public Color32 MeColor { get { return this.meColor; } }

        public Image ZeroBar { get { return this.zeroBar; } }

        public Color32 BasicColor { get { return this.basicColor; } }

        private void Awake() {
            this.isInstantiate = false;
        }

        protected virtual void OnRefresh() {
        }

        /// <summary>
        /// After the first call this returns the same instance each time, cleared, so callers must
        /// be done with its previous contents before asking again.
        /// </summary>
        public virtual Param GetParam() {
            if(this.paramBuffer == null) {
                return this.paramBuffer = new Param();
            }
            paramBuffer.Dispose();
            return paramBuffer;
        }

        public void Refresh(Param p) {
            this.paramBuffer = p;
            // Ranks 1 to 3 use sprites 0 to 2, so rank 2 shows sprite 1. Any value of 3 or less, 0
            // included, takes this branch.
            if(p.ranking <= 3) {
                rankingImage.sprite = rankingSprites.GetSprite(p.ranking - 1);
                rankingImage.gameObject.SetActive(true);
                rankingText.gameObject.SetActive(false);
            } else {
                rankingText.text = p.ranking.ToString();
                rankingImage.gameObject.SetActive(false);
                rankingText.gameObject.SetActive(true);
            }

            // A null cardParam hides the card.
            if(p.cardParam != null) {
                this.card.Refresh(p.cardParam);
                this.card.gameObject.SetActive(true);
            } else {
                this.card.gameObject.SetActive(false);
            }

            URLsControl.SetCdnTexture(this.nation, p.nationPath);
            URLsControl.SetCdnTexture(this.profile, p.profilePath);
            this.nickname.text = p.nickname;

            this.score.text = p.score;
            // When the highlight image exists, isMe shows it and tints the score and zero bar with
            // meColor; other rows get basicColor.
            if(me != null) {
                this.me.gameObject.SetActive(p.isMe);
                Color color;
                if(p.isMe)
                    color = MeColor;
                else
                    color = basicColor;
                this.Score.color = color;
                this.zeroBar.color = color;
            }

            // The mark is optional; its sprite is chosen by the rank state.
            if(mark != null)
                mark.sprite = markSprites.GetSprite(p.state);

            // isZero shows the zero bar in place of the score text.
            if(zeroBar != null) {
                if(p.isZero) {
                    this.zeroBar.gameObject.SetActive(true);
                    this.Score.gameObject.SetActive(false);
                } else {
                    this.zeroBar.gameObject.SetActive(false);
                    this.Score.gameObject.SetActive(true);
                }
            }
            // Runs after the nation texture is requested and on every refresh hides the object
            // holding the nation image, so the flag is never visible in this row.
            this.nation.transform.parent.gameObject.SetActive(false);
            // Hook for subclasses, called after all fields are set.
            this.OnRefresh();
        }
    }
}
