/*
 * Extends CardView for the large card layout, adding artist name images, a max level counter
 * beside the level, a prism particle and grade effects. OnRefresh lets the base refresh first,
 * then reads paramBuffer as this subclass's Param, so the buffer must hold that type or the cast
 * throws. SetLevel, called from OnRefresh, places the max level boxes to the right of the level
 * number and tints them by grade from levelColors. SetLayout and the Show/Hide methods toggle the
 * extra visuals later without a full refresh.
 */
using System;

using UnityEngine;

using Ext.Unity3D;
using Ext.Unity3D.Cdn;
using Ext.Unity3D.UI;

namespace Quaretra
{
    /// <summary>
    /// 大 DataBase/Window20/PartsSardCardL
    /// </summary>
    public class CardLargeView : CardView
    {
        #region 変数
        /// <summary>Prism.</summary>
        [SerializeField]
        RectTransform particle;

        /// <summary>xT.</summary>
        [SerializeField]
        NumberBox maxLevelStroke;

        /// <summary>xT.</summary>
        [SerializeField]
        NumberBox maxLevel;

        /// <summary>yT.</summary>
        [SerializeField]
        UnityEngine.UI.RawImage artistNameStroke;

        /// <summary>y.</summary>
        [SerializeField]
        UnityEngine.UI.RawImage artistName;

        /// <summary>エフェクト.</summary>
        [SerializeField]
        RectTransform effect;

        /// <summary>エフェクト.</summary>
        [SerializeField]
        RectTransform[] effects;

        /// <summary>
        /// パラメータ.
        /// </summary>
        public new class Param : CardView.Param
        {
            /// <summary>yURLパス.</summary>
            public WWWFile.DownloadPath namePath;

            /// <summary>yTURLパス.</summary>
            public WWWFile.DownloadPath nameStrokePath;

            /// <summary>x.</summary>
            public int maxLevel;

            /// <summary>エフェクトフラグ.</summary>
            public bool isAnimation;

            /// <summary>
            /// 破棄.
            /// </summary>
            public override void Dispose()
            {
                base.Dispose();
                this.namePath = null;
                this.nameStrokePath = null;
                this.maxLevel = 0;
                this.isAnimation = false;
            }
        }

        /// <summary>
        /// xの余白.
        /// </summary>
        [SerializeField]
        float maxLevelPadding = -4.0f;
        #endregion

        /// <summary>
        /// 更新.
        /// </summary>
        protected override void OnRefresh()
        {
            base.OnRefresh();
            Param param = (Param)this.paramBuffer;
            this.SetLevel(param.level, param.grade, false);

            // Here the particle follows prismPath, while SetLayout(true) decides by isPrism
            // instead.
            this.particle.gameObject.SetActive(param.prismPath != null);
            if (param.namePath != null)
            {
                // The name image is shown only when the CDN load reports success; a failed load
                // hides it.
                URLsControl.SetCdnTexture(this.artistName, param.namePath, null, (bool succeed) => { this.artistName.gameObject.SetActive(succeed); }, true, true, null);
            }
            else {
                this.artistName.gameObject.SetActive(false);
            }
            if (param.nameStrokePath != null)
            {
                URLsControl.SetCdnTexture(this.artistNameStroke, param.nameStrokePath, null, (bool succeed) =>
                {
                    this.artistNameStroke.gameObject.SetActive(succeed);
                    if (succeed)
                    {
                        // param.grade is read when the download callback runs, not when the
                        // request starts. The colour applies only if levelColors has an entry for
                        // that grade.
                        int grade = (int)param.grade;
                        if (grade < this.levelColors.Count)
                        {
                            this.artistNameStroke.color = this.levelColors[grade];
                        }
                    }
                }, true, true, null);
            }
            else {
                this.artistNameStroke.gameObject.SetActive(false);
            }

            if (param.isAnimation)
            {
                ShowAnimation(param.grade);
            }
            else
            {
                HideAnimation();
            }
        }

        /// <summary>
        /// レベルの更新.
        /// </summary>
        /// <param name="level"></param>
        /// <param name="grade"></param>
        /// <param name="isCover"></param>
        public override void SetLevel(int level, CardGrade grade, bool isCover = false)
        {
            base.SetLevel(level, grade, isCover);
            Param param = (Param)this.paramBuffer;
            // A maxLevel of zero or less hides both counters. Otherwise, when the grade has a
            // colour, both boxes show maxLevel, the stroke's sign and each non-null element take
            // that colour, and both move to the level's right edge. Example: a level at x 100 with
            // ActualWidth 40 and padding -4 gives x 136.
            if (0 < param.maxLevel)
            {
                int gradeInt = (int)grade;
                if (gradeInt < this.levelColors.Count)
                {
                    UnityEngine.Color32 color = this.levelColors[gradeInt];
                    this.maxLevelStroke.gameObject.SetActive(true);
                    this.maxLevelStroke.SelectedSign = 0;
                    this.maxLevelStroke.SelectedSignObject.color = color;
                    this.maxLevelStroke.Value = (uint)param.maxLevel;
                    this.maxLevel.gameObject.SetActive(true);
                    this.maxLevel.SelectedSign = 0;
                    this.maxLevel.Value = (uint)param.maxLevel;
                    for (int n = 0; n < this.maxLevelStroke.ValueCount; ++n)
                    {
                        UnityEngine.UI.Graphic graphic = this.maxLevelStroke.Elements[n];
                        if (graphic == null)
                        {
                            continue;
                        }
                        graphic.color = color;
                    }
                    float x = this.level.CachedRectTransform.localPosition.x + this.level.ActualWidth + maxLevelPadding;
                    this.maxLevel.CachedRectTransform.SetLocalPositionX(x);
                    this.maxLevelStroke.CachedRectTransform.SetLocalPositionX(x);
                }
            }
            else {
                this.maxLevelStroke.gameObject.SetActive(false);
                this.maxLevel.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// エフェクト非アクティブ化.
        /// </summary>
        public void HideEffect()
        {
            this.effect.gameObject.SetActive(false);
        }

        /// <summary>
        /// エフェクトアクティブ化.
        /// </summary>
        public void ShowEffect()
        {
            this.effect.gameObject.SetActive(true);
        }


        /// <summary>
        /// エフェクトのアニメーション開始.
        /// </summary>
        /// <param name="grade"></param>
        public void ShowAnimation(CardGrade grade)
        {
            // Only R and S have effects: R uses effects[1] and S uses effects[0]. Other grades
            // leave both as they were, and effects needs at least two entries.
            if (grade == CardGrade.R)
            {
                this.effects[0].gameObject.SetActive(false);
                this.effects[1].gameObject.SetActive(true);
            }
            else if (grade == CardGrade.S)
            {
                this.effects[0].gameObject.SetActive(true);
                this.effects[1].gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// エフェクトのアニメーション停止.
        /// </summary>
        public void HideAnimation()
        {
            this.effects[0].gameObject.SetActive(false);
            this.effects[1].gameObject.SetActive(false);
        }

        /// <summary>
        /// レイアウト切替.
        /// </summary>
        /// <param name="value"></param>
        public void SetLayout(bool value)
        {
            // With true, it restores the prism image and particle according to isPrism and shows
            // the effect root; with false, it hides all three. paramBuffer must already hold this
            // Param.
            var param = (Param)this.paramBuffer;
            if (value)
            {
                if (param.isPrism)
                {
                    this.rawImagePrism.gameObject.SetActive(true);
                    this.particle.gameObject.SetActive(true);
                }
                else {
                    this.rawImagePrism.gameObject.SetActive(false);
                    this.particle.gameObject.SetActive(false);
                }
                this.ShowEffect();
            }
            else {
                this.rawImagePrism.gameObject.SetActive(false);
                this.particle.gameObject.SetActive(false);
                this.HideEffect();
            }
        }
    }
}
