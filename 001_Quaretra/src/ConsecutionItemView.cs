/*
 * Shows one day slot in the consecutive-login reward row. Refresh moves the slot to its x
 * position, writes the day label, shows the reward icon and count, then applies the Normal or
 * Checked state. Checked dims the reward through its canvas group and shows the check mark.
 * PlayCheckEffect stores a callback and force-plays the animation. OnTask waits frame by frame
 * until the animation stops, then restores the reward's scale and fires the callback once. Awake
 * hides the reward, check and effect until data arrives.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using Ext.Unity3D;
using Ext.Unity3D.UI;
using Ext.String;

namespace Quaretra
{
    //連続ログイン受取可能アイテム
    public class ConsecutionItemView : View
    {
        public enum STATE
        {
            Normal = 0,
            Checked = 1
        }

        public class Param : System.IDisposable
        {
            /// <summary>
            /// Local x position the slot is moved to on Refresh.
            /// </summary>
            public float position;
            public STATE state = STATE.Normal;
            public short day = 0;
            public short icon = 0;
            public IconType iconType;
            public Ext.Unity3D.Cdn.WWWFile.DownloadPath iconDownloadPath = null;
            public int iconQuantity = 0;
            public Color32 productTextColor;

            public void Dispose()
            {
                position = 0;
                state = STATE.Normal;
                day = 0;
                icon = 0;
                iconType = IconType.Normal;
                iconDownloadPath = null;
                iconQuantity = 0;
                productTextColor = default;
            }
        }

        [SerializeField] RectTransform rectTransform;
        [SerializeField] AnimationClips anim;
        [SerializeField] Text day;
        [SerializeField] RectTransform reward;
        [SerializeField] CanvasGroup rewardCanvasGroup;
        [SerializeField] float rewardAlpha = 1f;
        [SerializeField] RawImage rewardImage;
        [SerializeField] Text rewardText;
        [SerializeField] Vector3 defaultRewardScale = new Vector3(1, 1, 1);
        [SerializeField] Image badge;
        [SerializeField] RectTransform check;
        [SerializeField] RectTransform effect;

        /// <summary>
        /// Holds the last state passed to RefreshState. It is exposed through State.
        /// </summary>
        STATE state;
        Param paramBuffer = null;

        /// <summary>
        /// Holds one pending callback. A second PlayCheckEffect before completion replaces it, and
        /// it is cleared after it runs.
        /// </summary>
        System.Action completeCallback = null;

        private int dayValue = 0;
        //日数
        public int DayValue
        {
            get { return dayValue; }
        }

        public AnimationClips Anim {  get { return anim; } }

        public RectTransform CachedRectTransform { get { return rectTransform; } }

        public STATE State { get { return state; } }


        /// <summary>
        /// Hides the reward, check and effect so nothing shows before the first Refresh or
        /// animation.
        /// </summary>
        void Awake()
        {
            reward.gameObject.SetActive(false);
            check.gameObject.SetActive(false);
            effect.gameObject.SetActive(false);
        }

        //Param取得
        public Param GetParam()
        {
            if (paramBuffer == null) return paramBuffer = new Param();
            paramBuffer.Dispose();
            return paramBuffer;
        }

        //初期化
        public void Refresh(Param p)
        {
            // A null Param leaves the slot exactly as it was.
            if (p == null) return;

            //位置
            base.CachedTransform.SetLocalPositionX(p.position);
            //日数
            day.text = string.Format("{0} <size=20>Days</size>", p.day);
            // The label above uses rich text, so day 7 shows "7" with a smaller "Days". dayValue
            // keeps the raw number.
            dayValue = p.day;
            //アイテム
            RefreshReward(p);

            // The state is applied last, so the reward's alpha reflects p.state after
            // RefreshReward has shown it.
            RefreshState(p.state);
        }

        public void RefreshState(STATE state)
        {
            //状態
            this.state = state;
			// The check mark is hidden first. A value outside both cases leaves it hidden and the
			// alpha unchanged.
			check.gameObject.SetActive(false);
            switch (state)
            {
                case STATE.Normal:
                    rewardCanvasGroup.alpha = 1;
                    check.gameObject.SetActive(false);
                    break;
                // The dimming depends on rewardAlpha from the inspector. Its default of 1 means no
                // dimming unless it is set.
                case STATE.Checked:
                    //アイテム表示を暗くする
                    rewardCanvasGroup.alpha = rewardAlpha;
                    check.gameObject.SetActive(true);
                    break;
            }
        }

        public void PlayCheckEffect(System.Action callback = null)
        {
            completeCallback = callback;
            // The reward is made visible even if RefreshReward hid it for lack of an icon path.
            reward.gameObject.SetActive(true);
            anim.Ani.ForcePlay(true);
        }

        //アイテム画像・バッジ・アイテム数
        void RefreshReward(Param p)
        {
            // Without an icon path the reward is hidden, so a cell refreshed for a new month
            // does not keep the last month's reward.
            if (p.iconDownloadPath == null)
            {
                reward.gameObject.SetActive(false);
                return;
            }

            reward.gameObject.SetActive(true);
            URLsControl.SetCdnTexture(rewardImage, p.iconDownloadPath, null);

            // The count and badge start hidden. Only Normal and Card icons turn the count back on,
            // and this method never turns the badge on.
            rewardText.gameObject.SetActive(false);
            badge.gameObject.SetActive(false);
            switch (p.iconType)
            {
                case IconType.Normal:
                case IconType.Card:
                    rewardText.gameObject.SetActive(true);
                    rewardText.text = p.iconQuantity.ToCommaSeparatedStringI();
                    break;
            }
        }

        private IEnumerator OnTask(Ext.Async.CancellableSignal signal)
        {
            // One WaitForEndOfFrame instance is reused for every frame of the wait.
            var wfef = new WaitForEndOfFrame();
            // The do-while yields at least one frame before checking isPlaying, which gives the
            // forced animation time to start.
            do
            {
                yield return wfef;
                // Cancelling exits early, which skips both the scale reset and the callback.
                if (Ext.Async.CancellableSignal.IsCanceled(signal)) yield break;
            }
            while (anim.Ani.isPlaying);

            // Restores the reward scale the animation may have changed before reporting
            // completion.
            reward.localScale = defaultRewardScale;

            completeCallback?.Invoke();
            completeCallback = null;
        }
    }
}
