/*
 * Shows a weekly league rank reversal by filling a top and a bottom row from the parameters and
 * playing one animation. While the animation plays, the OK and back buttons are locked. A
 * coroutine reopens them once the animation stops, and it stops early if the popup is destroyed.
 */
using System.Collections;
using Ext.Unity3D;
using Ext.Async;
using UnityEngine;

namespace Quaretra
{
    /// <summary>
    /// 리그 주간 순위 락 팝업
    /// </summary>
    public class LeagueWeeklyReversalPopup : MessagePopup
    {
        public class Param : MessagePopup.Param
        {
            public LeagueWeeklyReversalItemView.Param topParam;
            public LeagueWeeklyReversalItemView.Param bottomParam;
        }

        [SerializeField]
        private Animation anim;
        [SerializeField]
        private LeagueWeeklyReversalItemView topItem;
        [SerializeField]
        private LeagueWeeklyReversalItemView bottomItem;

        protected override void OnBuild()
        {
            base.OnBuild();

            Param p = paramBuffer as Param;

            topItem.Refresh(p.topParam);
            bottomItem.Refresh(p.bottomParam);

            BtnOkEnable = false;
            paramBuffer.backBtnLock = true;

            anim.ForcePlay();

            // The cancel condition is true once Unity's overloaded equality makes the destroyed
            // popup compare equal to null, so the wait never touches a dead object.
            CoroutineTaskManager.AddTask(OnTask(new CancellableSignal(() => this == null)));
        }

        IEnumerator OnTask(CancellableSignal signal)
        {
            var wfef = new WaitForEndOfFrame();

            // The check comes after a yield, so at least one frame passes after ForcePlay before
            // isPlaying is read.
            do
            {
                yield return wfef;

                if (CancellableSignal.IsCanceled(signal))
                {
                    yield break;
                }
            }
            while (anim.isPlaying);

            BtnOkEnable = true;
            paramBuffer.backBtnLock = false;
        }
    }
}
