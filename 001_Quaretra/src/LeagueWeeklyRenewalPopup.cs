/*
 * Shows a weekly league score change: two ranking rows, a total-score title, the starting total
 * and the amount being added. The OK and back buttons stay locked while two chained coroutines
 * run. The first waits for the intro animation to finish, then starts the clock and a sound. The
 * second counts the displayed total up to the final sum over a fixed time, then plays the
 * add-score animation and unlocks the buttons. Both coroutines stop early if the popup has been
 * destroyed.
 */
using System.Collections;
using Ext.String;
using Ext.Unity3D;
using Ext.Unity3D.UI;
using Ext.Async;
using UnityEngine;
using UnityEngine.UI;
using Mina.Wrapper;

namespace Quaretra
{
    /// <summary>
    /// 리그 주간 랭킹 변동 팝업
    /// </summary>
    public class LeagueWeeklyRenewalPopup : MessagePopup
    {
        public class Param : MessagePopup.Param
        {
            public LeagueWeeklyRenewalItemView.Param topParam;
            public LeagueWeeklyRenewalItemView.Param bottomParam;

            public string totalScoreTitle;
            public int totalScore;
            public int addTotalScore;
        }

        [Header("Score")]
        [SerializeField]
        private Text totalScoreTitle;
        [SerializeField]
        private Text totalScore;
        [SerializeField]
        private Text addTotalScore;
        [SerializeField]
        private Animation addScoreAnim;
        [Header("ETC")]
        [SerializeField]
        private Animation anim;
        [SerializeField]
        private LeagueWeeklyRenewalItemView topItem;
        [SerializeField]
        private LeagueWeeklyRenewalItemView bottomItem;

        /// <summary>
        /// startTime is set when counting begins. remainingTime actually holds the time elapsed
        /// since then, not the time left.
        /// </summary>
        private float startTime;
        private float remainingTime;

        private float totalScoreProgress;

        /// <summary>
        /// Duration of the count-up in seconds. Progress is elapsed time divided by this value.
        /// </summary>
        private float totalScoreAnimTime = 2.0f;

        private bool isTotalScoreDone;

        private int totalScoreValue;

        private int AddTotalScoreValue;

        protected override void OnBuild()
        {
            base.OnBuild();

            Param p = paramBuffer as Param;

            // The total text starts at the unadded score, so the count-up begins from the value
            // shown here.
            totalScoreTitle.text = p.totalScoreTitle;
            totalScore.text = p.totalScore.ToCommaSeparatedStringI();
            addTotalScore.text = p.addTotalScore.ToCommaSeparatedStringI();
            topItem.Refresh(p.topParam);
            bottomItem.Refresh(p.bottomParam);

            // The buttons stay locked until OnTaskTwo finishes counting and reopens them.
            BtnOkEnable = false;
            paramBuffer.backBtnLock = true;

            anim.ForcePlay();

            topItem.PlayChangeRankShowAnim();

            // The start and added values are cached here because the coroutines read them each
            // frame, and they no longer touch paramBuffer.
            totalScoreValue = p.totalScore;
            AddTotalScoreValue = p.addTotalScore;

            // The signal reports cancellation once Unity's overloaded equality makes this
            // destroyed component compare equal to null, so the task ends with the popup.
            CoroutineTaskManager.AddTask(OnTask(new CancellableSignal(() => this == null)));
        }

        IEnumerator OnTask(CancellableSignal signal)
        {
            var wfef = new WaitForEndOfFrame();

            // The loop yields before it checks anim.isPlaying, so at least one frame passes after
            // ForcePlay before the animation state is tested.
            do
            {
                yield return wfef;

                if (CancellableSignal.IsCanceled(signal))
                {
                    yield break;
                }
            }
            while (anim.isPlaying);

            // Counting time is measured from here, after the intro animation ends, not from when
            // the popup was built.
            startTime = Time.time;

            SoundFx.Play(AssetPathControl.SOUND_RESULTSCORE2S);

            CoroutineTaskManager.AddTask(OnTaskTwo(new CancellableSignal(() => this == null)));
        }

        IEnumerator OnTaskTwo(CancellableSignal signal)
        {
            var wfef = new WaitForEndOfFrame();

            do
            {
                // The total text is updated before the yield, so the first frame shows progress 0,
                // which is the starting total.
                remainingTime = Time.time - startTime;

                isTotalScoreDone = TotalScoreAnim(out totalScoreProgress, remainingTime);

                yield return wfef;

                if (CancellableSignal.IsCanceled(signal))
                {
                    yield break;
                }
            }
            while (isTotalScoreDone == false);

            // This point is reached only after TotalScoreAnim has called SoundFx.StopAll, so the
            // completion sound plays after that stop.
            SoundFx.Play(AssetPathControl.SOUND_POWER_UP_G_CARD_INVENTORY);

            addScoreAnim.ForcePlay();

            BtnOkEnable = true;
            paramBuffer.backBtnLock = false;
        }

        private bool TotalScoreAnim(out float progress, float time)
        {
            bool progressFinished = false;

            // For example, at 1 second elapsed with totalScoreAnimTime 2, progress is 0.5.
            // Clamping caps late frames at 1, so progress never overshoots.
            progress = Mathf.Clamp01(time / totalScoreAnimTime);

            SetTotalScore(totalScoreValue, AddTotalScoreValue, progress);

            if (progress >= 1.0f)
            {
                SoundFx.StopAll();

                progressFinished = true;
            }

            return progressFinished;
        }

        private void SetTotalScore(int totalScore, int addTotalScore, float progress = 1.0f)
        {
            if (progress < 1.0f)
            {
                // The value is truncated, not rounded. For example, total 1000, add 500 and
                // progress 0.5 give 1250, while add 3 at 0.5 gives 1001.
                int progressTotalScore = (int)(totalScore + (addTotalScore * progress));
                this.totalScore.text = progressTotalScore.ToCommaSeparatedStringI();
            }
            else
            {
                // At full progress the exact sum is written, so truncation can't leave the final
                // value short.
                this.totalScore.text = (totalScore + addTotalScore).ToCommaSeparatedStringI();
            }
        }
    }
}
