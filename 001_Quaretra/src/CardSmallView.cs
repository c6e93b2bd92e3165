/*
 * Extends CardView for the small card layout, adding a cover object and a particle that follows
 * the prism images. OnRefresh finds the cover by child name when it is not assigned and lets the
 * base refresh run. It then applies level, particle and cover from paramBuffer, read as this
 * subclass's Param.
 */
using UnityEngine;
using UnityEngine.UI;


namespace Quaretra
{
    /// <summary>
    /// 大 DataBase/Window20/PartsSardCardL
    /// </summary>
    public class CardSmallView : CardView
    {
        #region 変数
        /// <summary>
        /// パラメータ.
        /// </summary>
        public new class Param : CardView.Param
        {
            // コーティングされているか
            public bool isCover;

            /// <summary>
            /// 破棄.
            /// </summary>
            public override void Dispose()
            {
                base.Dispose();
                this.isCover = false;
            }
        }

        /// <summary>パーティクル.</summary>
        [SerializeField]
        Image particle;

        /// <summary>コート.</summary>
        [SerializeField]
        GameObject cover;

        /// <summary>変更色[優先度順: 1:白, 2:黒].</summary>
        [SerializeField]
        MaskableGraphic[] colorChangeImages;
        #endregion

        #region プロパティ
        /// <summary>
        /// ビジブルプロパティ.
        /// </summary>
        public bool ParticleVisible
        {
            // Reports false when no particle is assigned. IsActive is true only while the image is
            // enabled and active in the hierarchy.
            get { return this.particle != null ? this.particle.IsActive() : false; }
            set
            {
                if (this.particle != null)
                {
                    this.particle.gameObject.SetActive(value);
                }
            }
        }
        #endregion

        #region 内部メソッド
        /// <summary>
        /// 更新.
        /// </summary>
        protected override void OnRefresh()
        {
            if (this.cover == null)
            {
                // Only the first transform named "Cover" is used. Without includeInactive,
                // GetComponentsInChildren skips inactive children, and a miss leaves cover null,
                // so the search repeats on the next refresh.
                Transform[] transforms = this.GetComponentsInChildren<Transform>();
                for (int n = 0; n < transforms.Length; ++n)
                {
                    if (transforms[n].name == "Cover")
                    {
                        this.cover = transforms[n].gameObject;
                        break;
                    }
                }
            }
            base.OnRefresh();
            Param param = (Param)this.paramBuffer;

            this.SetLevel(param.level, param.grade, param.isCover);

            // Reads the prism images' active flags as they stand after base.OnRefresh, so this
            // must come after that call.
            if (this.imagePrism.gameObject.activeSelf || this.rawImagePrism.gameObject.activeSelf)
            {
                this.particle.gameObject.SetActive(true);
            }
            else {
                this.particle.gameObject.SetActive(false);
            }
            if (this.cover != null)
            {
                this.cover.SetActive(param.isCover);
            }
        }
        #endregion
    }
}
