/*
 * Shows the played song on the result screen and runs its star animation. Refresh loads the album
 * art and title and picks the star sprites, difficulty badge and blur colours by difficulty, and
 * it also stores the difficulty and star count that StartAnim needs, so Refresh must run first.
 * StartAnim chooses one animation clip from those two values, SkipAnim jumps that clip to its end,
 * and string animation events arriving through OnEventAnimation are passed on as StarSound events.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Ext.Unity3D;
using Ext.Unity3D.Cdn;
using Ext.Unity3D.UI;


namespace Quaretra
{
    public class ResultMusicView : View
    {
        public enum EVENT
        {
            StarSound,
        }

        /// <summary>
        /// difficult is used directly as an index into the sprite sets and blurColors, so it must
        /// lie within their ranges.
        /// </summary>
        public class Param : IDisposable
        {
            public WWWFile.DownloadPath albumPath;
            public string musicTitle;
            public int starCount;
            public int difficult;

            public void Dispose()
            {
                this.albumPath = null;
                this.musicTitle = null;
                this.starCount = 0;
            }

            
        }

        [SerializeField]
        private RawImage album;

        [SerializeField]
        private Text musicTitle;

        [SerializeField]
        private Image difficult;
        [SerializeField]
        private SpritesComponent difficultSprites;

        [SerializeField]
        private GameObject starBase;
        [SerializeField]
        private Animation starAnim;
        [SerializeField]
        private Image[] stars;
        [SerializeField]
        private SpritesComponent starSprites;
        [SerializeField]
        private Image[] blurs;
        [SerializeField]
        private Color[] blurColors;

        [SerializeField]
        private string starAniName = "result_star_0";
        /// <summary>
        /// Clip started by the last StartAnim call; it stays null until a clip plays.
        /// </summary>
        private string animName;
        private int difficulty;
        private int starCount;

        public RawImage Album { get { return this.album; } }
        public Text MusicTitle { get { return this.musicTitle; } }
        public Image Difficult { get { return this.difficult; } }
        public GameObject StarBase { get { return this.starBase; } }
        public Animation StarAnim { get { return this.starAnim; } }

        #region QuickiAPI
        public void Refresh(Param p)
        {
            URLsControl.SetCdnTexture(this.album, p.albumPath);
            this.musicTitle.text = p.musicTitle;
            this.difficulty = p.difficult;
            this.starCount = p.starCount;
            // Every star slot gets the same difficulty-specific sprite; the star count is not
            // applied here.
            for (var i = 0; i < this.stars.Length; ++i)
            {
                this.stars[i].sprite = this.starSprites.GetSprite(p.difficult);
            }
            this.difficult.sprite = difficultSprites.GetSprite(p.difficult);
            this.difficult.SetNativeSize();
            for (var i = 0; i < this.blurs.Length; ++i)
            {
                this.blurs[i].color = this.blurColors[p.difficult];
            }
        }

        public void StartAnim()
        {
            this.starBase.gameObject.SetActive(true);
            
            // With zero stars no clip plays, and animName keeps any earlier clip name.
            if(starCount > 0 && starAniName != null)
            {
                // Three clips per difficulty: difficulty 2 with 1 star gives index 7, which with
                // the default prefix is clip result_star_07.
                var animMapIndex = this.difficulty * 3 + this.starCount;
                var animName = starAniName + animMapIndex;
                this.animName = animName;
                this.starAnim.Play(animName);
            }
        }

        public void SkipAnim()
        {
            if (this.animName == null)
            {
                return;
            }
            // If no clip of that name exists there is nothing to skip.
            var state = this.starAnim[this.animName];
            if (state != null)
            {
                // Moves playback to the clip's end point.
                state.normalizedTime = 1f;
            }
        }

        public Transform GetStarTrans(int index)
        {
            // An out-of-range index returns null.
            if (0 <= index && index < this.stars.Length)
            {
                return this.stars[index].transform;
            }
            return null;
        }

        #endregion //QuickiAPI

        /// <summary>
        /// Takes the string from the animation event and raises StarSound with it as the argument.
        /// </summary>
        public override void OnEventAnimation(string star)
        {
            this.DoEvent<EVENT>(EVENT.StarSound, star);
        }
    }
}
