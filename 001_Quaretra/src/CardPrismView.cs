/*
 * Animates a prism sheen on a card. Each frame Update slides movingA toward endPos, wrapping back
 * to startPos at the end. OnUpdate then writes this view's rectangle, in movingA's normalised
 * space, into the background material along with a colour texture for the grade. Play picks that
 * texture by grade and pushes the material values once before starting the Animation, so the
 * material is correct before Update next runs.
 */
using UnityEngine;
using UnityEngine.UI;

using Ext.Unity3D;

namespace Quaretra
{
    /// <summary>
    /// CardPrismView.
    /// </summary>
    public class CardPrismView : View
    {
        #region 変数
        /// <summary>背景.</summary>
        [SerializeField]
        RectTransform cachedRectTransform;

        /// <summary>背景.</summary>
        [SerializeField]
        Image background;

        /// <summary>アニメーション.</summary>
        [SerializeField]
        Animation anim;

        /// <summary>移動最大アスペクト比.</summary>
        [SerializeField]
        float speed = 1.0f;

        /// <summary>移動A.</summary>
        [SerializeField]
        RectTransform movingA;
        /// <summary>移動開始ピクセル.</summary>
        [SerializeField]
        Vector2 startPos;
        /// <summary>移動終了ピクセル.</summary>
        [SerializeField]
        Vector2 endPos;

        /// <summary>カラーテクスチャ配列.</summary>
        [SerializeField]
        Texture2D[] colorTextures;
        /// <summary>ターゲットカラーテクスチャ.</summary>
        [SerializeField]
        Texture2D targetColorTexture;

        /// <summary>
        /// Starts true, so Update moves the sheen from the first frame and Play without forcePlay
        /// returns early.
        /// </summary>
        bool isPlay = true;
        #endregion
        
        /// <summary>
        /// RectTransformアクセサ.
        /// </summary>
        /// <value>The cached rect transform.</value>
        public RectTransform CachedRectTransform
        {
            get
            {
                // Falls back to GetComponent when the serialized field is empty and keeps the
                // result.
                if (cachedRectTransform == null)
                {
                    cachedRectTransform = this.GetComponent<RectTransform>();
                }
                return cachedRectTransform;
            }
        }
        
        // Update is called once per frame
        void Update()
        {
            if(isPlay) {
                // speed is a distance per frame, not per second, so the sweep rate follows the
                // frame rate. Reaching endPos jumps straight back to startPos.
                Vector2 pos = Vector2.MoveTowards(movingA.anchoredPosition, endPos, speed);
                if (pos == endPos)
                {
                    movingA.anchoredPosition = startPos;
                }
                else {
                    movingA.anchoredPosition = pos; 
                }
                OnUpdate(movingA, "_MinA", "_MaxA", "_AlphaMaskA", "_AlphaUVA");
            }
        }

        /// <summary>
        /// 再生.
        /// </summary>
        public void Play(CardGrade grade, bool forcePlay=true)
        {
            if (isPlay && !forcePlay)
            {
                return;
            }
            isPlay = true;
            // The grade's integer value indexes colorTextures, so the array needs an entry for
            // every grade passed in.
            targetColorTexture = colorTextures[(int)grade];
            OnUpdate(movingA, "_MinA", "_MaxA", "_AlphaMaskA", "_AlphaUVA");
            anim.ForcePlay();
        }

        /// <summary>
        /// 次のフレーム.
        /// </summary>
        /// <param name="rectTransform"></param>
        /// <param name="minName"></param>
        /// <param name="maxName"></param>
        /// <param name="alphaMaskName"></param>
        /// <param name="alphaUVName"></param>
        private void OnUpdate(RectTransform rectTransform, string minName, string maxName, string alphaMaskName, string alphaUVName)
        {
            // 設定を反映するマスク型
            var rect = this.CachedRectTransform.rect;
            var center = rect.center;
            var unitPos = this.CachedRectTransform.TransformPoint(center);
            var unitWH = new Vector2(rect.width / 2.0f, rect.height / 2.0f);

            // 設定をするマテリアルのあるRT
            var rectB = rectTransform.rect;

            // サイズ比率
            var radio = new Vector2(rect.width / rectB.width, rect.height / rectB.height);// 幅, 高さの比率
            
            // ターゲットポジション
            Vector2 targetPos = rectTransform.InverseTransformPoint(unitPos);
            // InverseTransformPoint of the object's own position is its local origin, the pivot.
            // This line therefore subtracts rectB.center and measures from the rectangle's centre
            // instead of the pivot.
            targetPos += (Vector2)rectTransform.InverseTransformPoint(rectTransform.position) - rectB.center;

            // 設定を反映
            Vector2 bS = targetPos - unitWH;
            // Example: this view at 200x300 and movingA at 400x600 with the same centre give bS
            // (-100,-150) and bE (100,150). These normalise to (0.25,0.25) and (0.75,0.75), with
            // radio (0.5,0.5).
            Vector2 bE = targetPos + unitWH;

            // 0.0f～1.0f正規化する
            // マテリアル上での利用を考慮して
            // (+0.5f/rectB.width) とかするとUnityが謎補正を入れて正規化しきらない場合があったため、別途+0.5fする
            bS = new Vector2(bS.x/rectB.width, bS.y/rectB.height) + new Vector2(0.5f, 0.5f);
            bE = new Vector2(bE.x/rectB.width, bE.y/rectB.height) + new Vector2(0.5f, 0.5f);

            // マテリアル設定
            this.background.material.SetVector(minName, bS);
            this.background.material.SetVector(maxName, bE);
            this.background.material.SetTexture(alphaMaskName, this.targetColorTexture);
            this.background.material.SetVector(alphaUVName, radio);
        }
    }
}
