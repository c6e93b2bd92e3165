/*
 * Shows the weekly league result as either a promotion or a demotion. The current league is always
 * in the middle view, and the new league goes in the first view for a promotion or the third for a
 * demotion. The matching animation clip plays, and on a promotion a tier effect is switched on
 * from the new league's icon index. The OK and back buttons stay locked until a coroutine sees the
 * animation stop, and that coroutine ends early if the popup is destroyed.
 */
using System.Collections;
using Ext.Unity3D;
using Ext.Unity3D.UI;
using Ext.Async;
using UnityEngine;
using UnityEngine.UI;

namespace Quaretra
{
    /// <summary>
    /// 리그 주간 결과 팝업
    /// </summary>
    public class LeagueWeeklyResultPopup : Popup
    {
        public enum LeagueResult
        {
            Promote,
            Degrade,
        }

        public class Param : Popup.Param
        {
            public LeagueWeeklyResultItemView.Param itemParam;

            public LeagueView.Param currentLeagueParam;
            public LeagueView.Param updateLeagueParam;

            public LeagueResult result;
        }

        [SerializeField]
        private Animation anim;
        [SerializeField]
        private AnimationClips animClip;
        [SerializeField]
        private LeagueWeeklyResultItemView item;
        /// <summary>
        /// Indexed by role: 0 is the promoted league, 1 is the current league and 2 is the demoted
        /// league. The array needs at least three entries.
        /// </summary>
        [SerializeField]
        private LeagueView[] leagues;
        [SerializeField]
        private GameObject bronzeEffect;
        [SerializeField]
        private GameObject silverEffect;
        [SerializeField]
        private GameObject goldEffect;
        [SerializeField]
        private GameObject platinumEffect;
        [SerializeField]
        private GameObject masterEffect;

        protected override void OnBuild()
        {
            base.OnBuild();

            Param p = paramBuffer as Param;

            item.Refresh(p.itemParam);

            // The current league is filled for both results, while only one of slots 0 or 2 gets
            // the new league.
            leagues[1].Refresh(p.currentLeagueParam);

            switch (p.result)
            {
                case LeagueResult.Promote:
                    {
                        // The clip is assigned before ForcePlay is called, so the chosen result
                        // animation is the one that plays. Clip 0 is for promotion and clip 1 is
                        // for demotion.
                        anim.clip = animClip.AniClips[0];
                        leagues[0].Refresh(p.updateLeagueParam);

                        // Icon indices map to effects in groups of three: 0–2 bronze, 3–5 silver,
                        // 6–8 gold, 9–11 platinum and 12–14 master. For example, index 7 turns on
                        // the gold effect. Any other index turns on no effect. Effects are only
                        // ever switched on here, never off.
                        switch (p.updateLeagueParam.leagueIconIndex)
                        {
                            case 0:
                            case 1:
                            case 2:
                                bronzeEffect.gameObject.SetActive(true);
                                break;
                            case 3:
                            case 4:
                            case 5:
                                silverEffect.gameObject.SetActive(true);
                                break;
                            case 6:
                            case 7:
                            case 8:
                                goldEffect.gameObject.SetActive(true);
                                break;
                            case 9:
                            case 10:
                            case 11:
                                platinumEffect.gameObject.SetActive(true);
                                break;
                            case 12:
                            case 13:
                            case 14:
                                masterEffect.gameObject.SetActive(true);
                                break;
                        }
                    }
                    break;
                case LeagueResult.Degrade:
                    {
                        // A demotion shows no tier effect.
                        anim.clip = animClip.AniClips[1];
                        leagues[2].Refresh(p.updateLeagueParam);
                    }
                    break;
            }

            BtnOkEnable = false;
            paramBuffer.backBtnLock = true;

            anim.ForcePlay();

            CoroutineTaskManager.AddTask(OnTask(new CancellableSignal(() => this == null)));
        }

        IEnumerator OnTask(CancellableSignal signal)
        {
            var wfef = new WaitForEndOfFrame();

            // The loop yields one frame before it tests isPlaying, so the animation that ForcePlay
            // started has a frame to register as playing.
            do
            {
                yield return wfef;

                if (CancellableSignal.IsCanceled(signal))
                {
                    yield break;
                }
            }
            while (anim.isPlaying);

            // The buttons unlock only after the result animation has finished, so the popup can't
            // be dismissed partway through.
            BtnOkEnable = true;
            paramBuffer.backBtnLock = false;
        }
    }
}
