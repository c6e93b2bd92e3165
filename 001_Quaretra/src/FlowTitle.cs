/*
 * Shows a title on one line and, when the text is wider than limitWidth, scrolls it as a looping
 * marquee made of two copies of the text. SetText measures the text and places the second copy one
 * text width plus a gap (or a fixed distance) behind the first, then arms Update. Update waits
 * waitTime and then moves both copies each frame, snapping any copy that passes goal back to
 * regenPos. Short text stays still and can be centered.
 */
using UnityEngine;

using Ext.Unity3D;
using Ext.Unity3D.UI;

using UnityEngine.UI;

namespace Quaretra
{
    /// <summary>FlowTitle</summary>
    public class FlowTitle : View
    {
        /// <summary>文章0</summary>
        [SerializeField] private Text firstText;

        /// <summary>文章1</summary>
        [SerializeField] private Text secondText;

        /// <summary>限界横幅</summary>
        [SerializeField] private float limitWidth;

        /// <summary>文字間距離</summary>
        [SerializeField] private float textDistance;

        /// <summary>文字間距離</summary>
        [SerializeField] private float textManualDistance;

        /// <summary>最初の滞留時間</summary>
        [SerializeField] private float waitTime;

        /// <summary>移動速度</summary>
        [SerializeField] private float movespeed;

        /// <summary>中央アラインメント</summary>
        [SerializeField] private bool isCenterText = false;

        /// <summary>文字間距離フラグ</summary>
        [SerializeField] private bool isManualDistance = false;

        /// <summary>現時点の総時間</summary>
        private float t = 0f;

        /// <summary><para>文章1が表示される位置</para></summary>
        private float secStart;

        /// <summary>出現文字が消えるゴールを表示</summary>
        private float goal;

        /// <summary>移動方向</summary>
        [SerializeField] private Vector3 userDirection = Vector3.left;

        /// <summary>再出現位置</summary>
        private Vector3 regenPos = Vector3.zero;

        /// <summary>左アラインメント</summary>
        private readonly Vector2 leftPivot = new Vector2(0, 0.5f);

        /// <summary>中央アラインメント</summary>
        private readonly Vector2 centerPivot = new Vector2(0.5f, 0.5f);

        /// <summary>移動開始フラグ</summary>
        private bool isAnimStart = false;

        /// <summary>
        /// Resets the first copy to a left pivot at the origin on every call, so a previous
        /// centering or scroll offset does not carry over. Example: preferred width 300, limit 200
        /// and textDistance 50 give secStart 350 and goal -350. When the first copy reaches -350,
        /// the second is at 0 and the first jumps to 350.
        /// </summary>
        public void SetText(string text)
        {
            firstText.alignment = TextAnchor.MiddleLeft;
            firstText.transform.localPosition = Vector3.zero;
            firstText.rectTransform.pivot = leftPivot;
            secondText.text = firstText.text = text;
            
            var preferredWidth = firstText.preferredWidth;

            // Cleared before the width check, so a short text stops any running scroll.
            isAnimStart = false;

            if (preferredWidth > limitWidth)
            {
                if (isManualDistance) { secStart = textManualDistance; }
                else { secStart = preferredWidth + textDistance; }
                regenPos = new Vector3(secStart, 0, 0);
                secondText.transform.localPosition = regenPos;
                secondText.gameObject.SetActive(true);
                goal = -secStart;
                // Restarts the wait, so each new long title pauses before it moves.
                t = 0f;
                isAnimStart = true;
            }
            else
            {
                if(isCenterText)
                {
                    firstText.rectTransform.pivot = centerPivot;
                    // With the center pivot, setting x to half of limitWidth puts the text's
                    // middle at the middle of the limit area, measured from the left origin.
                    firstText.rectTransform.SetLocalPositionX(limitWidth * 0.5f);  
                    firstText.alignment = TextAnchor.MiddleCenter;
                }
                secondText.gameObject.SetActive(false);
            }
        }

        public void SetAlpha(float alpha)
        {
            firstText.SetAlpha(alpha);
            secondText.SetAlpha(alpha);
        }

        private void Update()
        {
            if (!isAnimStart) { return; }

            // Unscaled time keeps the marquee moving while Time.timeScale is 0.
            t += Time.unscaledDeltaTime;
            // t is reset only in SetText, so the wait happens once per title, not once per loop.
            if (t < waitTime) { return; }

            firstText.transform.Translate(userDirection * movespeed * Time.unscaledDeltaTime);
            // The snap comes after the move, so a copy can pass goal by up to one frame's step
            // before it jumps.
            if (firstText.transform.localPosition.x <= goal)
            {
                firstText.transform.localPosition = regenPos;
            }

            secondText.transform.Translate(userDirection * movespeed * Time.unscaledDeltaTime);
            if (secondText.transform.localPosition.x <= goal)
            {
                secondText.transform.localPosition = regenPos;
            }
        }
    }
}
