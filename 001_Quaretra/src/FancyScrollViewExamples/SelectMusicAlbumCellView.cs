/*
 * Draws one album cell in the scroll view. UpdateContent swaps the album image and league badge
 * only when the image path changes. It shows the border only on the cell whose DataIndex matches
 * the shared context's SelectedIndex. UpdatePosition scrubs a frozen animator to the cell's
 * position. It also uses a curve that peaks at the middle to set the cell's draw order and the
 * box's alpha, so the center cell is drawn on top with the box fully transparent. Presses go back
 * to the scroll view through the context's OnPressedCell action.
 */
using Quaretra;
using Ext.Unity3D;
using Ext.Unity3D.Cdn;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace FancyScrollViewExamples
{
    /// <summary>選曲アルバムセル</summary>
    public class SelectMusicAlbumCellView : FancyScrollViewCell<AlbumDataWrapper.Data, FancySrollViewContext>
    {
        ///<summary>アニメーターコンポーネント</summary>
        [SerializeField] Animator animator = null;

        ///<summary>アルバム画像</summary>
        [SerializeField] RawImage image = null;

        ///<summary>リーグウィークリー</summary>
        [SerializeField] ExpandButton league = null;

        ///<summary>選択時のボーダー</summary>
        [SerializeField] Image border = null;

        ///<summary>ボタン</summary>
        [SerializeField] Button button = null;

        ///<summary>ボーダーの選択時間</summary>
        [SerializeField] float borderTime = 0;

        ///<summary>明かり用コンポーネント</summary>
        [SerializeField] Image box = null;

        /// <summary>FancyListView遷移用コンテキスト</summary>
        private FancySrollViewContext context = null;

        ///<summary>画像ダウンロードパス</summary>
        private WWWFile.DownloadPath imagePath = null;

        /// <summary>
        /// Rises from 0 at 0.3 to 1 at 0.5 and falls back to 0 at 0.7. Outside 0.3 to 0.7 it
        /// evaluates to 0, because the curve clamps by default.
        /// </summary>
        public AnimationCurve depthCurve = new AnimationCurve(
            new Keyframe(0.3f, 0),
            new Keyframe(0.5f, 1),
            new Keyframe(0.7f, 0));
        ///<summary>Animator 制御用文字列ハッシュ化</summary>
        private static readonly int scrollTriggerHash = Animator.StringToHash("scroll");
        /// <summary>
        /// Band thresholds and gains for the box alpha computed in UpdatePosition.
        /// </summary>
        private readonly float division_1 = 0.1f;
        private readonly float division_2 = 0.25f;
        private readonly float multiply_1 = 1.45f;
        private readonly float multiply_2 = 1.5f;
        private readonly float multiply_3 = 1.6f;
        

        /// <summary>スタート処理</summary>
        void Start()
        {
            // Stretches the cell to fill its parent and centers it, then applies position 0 before
            // any scroll update arrives.
            var trans = transform as RectTransform;
            trans.anchorMax = Vector2.one;
            trans.anchorMin = Vector2.zero;
            trans.anchoredPosition3D = Vector3.zero;

            UpdatePosition(0);
            
            button.onClick.AddListener(OnPressedCell);
        }

        /// <summary>コンテキストをセットする</summary>
        /// <param name="context">コンテキスト</param>
        public override void SetContext(FancySrollViewContext context)
        {
            this.context = context;
        }

        /// <summary>コンテンツのアップデート</summary>
        /// <param name="itemData">アルバムのデータ</param>
        public override void UpdateContent(AlbumDataWrapper.Data itemData)
        {
            if(itemData != null)
            {
                // The != check skips the texture reload when the same path is shown again. The
                // league badge is set in the same branch, so it changes only along with the image.
                if(imagePath != itemData.ImageLargePath)
                {
                    imagePath = itemData.ImageLargePath;
                    URLsControl.SetCdnTexture(image, itemData.ImageLargePath, null, null, false, true, null);
                    league.gameObject.SetActive(itemData.IsLeagueWeeklyAlbum());
                }
            }

            if(context != null)
            {
                // Runs even when itemData is null, so the border still follows the selection.
                bool isSelectable = context.SelectedIndex == DataIndex;
                border.gameObject.SetActive(isSelectable);
            }
        }

        /// <summary>Animation終了を待つ</summary>
        ///<param name="Callback">Animation終了後のコールバック</param>
        private IEnumerator WaitAnim(System.Action Callback)
        {
            // Waits borderTime seconds of scaled time, then runs the callback if one was given.
            yield return new WaitForSeconds(borderTime);

            if(Callback != null) { Callback(); }
        }

        ///<summary>ポジションを更新する</summary>
        ///<param name="position">ポジション</param>
        public override void UpdatePosition(float position)
        {
            // Plays the scroll state at normalized time position. Because animator.speed is set to
            // 0 below, the pose holds at that point.
            animator.Play(scrollTriggerHash, -1, position);
            // Folds the far half onto the near one, so 0.6 becomes 0.4 and both sides of center
            // get the same depth.
            if (position>0.5f) { position = 1f - position; }

            float curveValue = depthCurve.Evaluate(position);
            // At the center (curve 1) this gives sibling index 9, and at the edges (curve 0) index
            // 0. The center cell's parent is therefore drawn last and appears on top.
            int siblingIndexValue = (int)(curveValue*9);

            // Example traces: curve 0.9 leaves 0.05, which is in the first band, and 0.05 × 1.45
            // is 0.0725. Curve 0.8 leaves 0.15, and 0.15 × 1.5 is 0.225. Curve 0 leaves 0.95, and
            // 0.95 × 1.6 is 1.52. Curve 1 leaves -0.05, which is clamped to 0.
            float boxAlphaValue = 0.95f - curveValue;
            if (boxAlphaValue <= 0f)
            {
                boxAlphaValue = 0f;
            }
            else if (boxAlphaValue <= division_1)
            {
                boxAlphaValue *= multiply_1;
            }
            else if (boxAlphaValue < division_2)
            {
                boxAlphaValue *= multiply_2;
            }
            else if (boxAlphaValue >= division_2)
            {
                boxAlphaValue *= multiply_3;
            }
            
            box.canvasRenderer.SetAlpha(boxAlphaValue);
            image.transform.parent.SetSiblingIndex(siblingIndexValue);
            animator.speed = 0; // スクロール中以外は animator を停止
        }

        /// <summary>アルバムセルが押された時の処理</summary>
        private void OnPressedCell()
        {
            // Hands this cell to the scroll view's press handler through the context set by
            // SetContext.
            if (context != null)context.OnPressedCell(this);
        }
    }
}
