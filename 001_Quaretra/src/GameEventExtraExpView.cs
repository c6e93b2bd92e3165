/*
 * Shows an event experience-multiplier badge and counts down to its close time. Refresh shows or
 * hides the object and picks the sprite. If time remains, it starts a coroutine through
 * CoroutineTaskManager that rewrites the remaining time every frame and hides the object when time
 * runs out. refreshCount ties each coroutine to the Refresh that started it.
 */
using System;
using System.Collections;
using Ext.Async;
using Ext.Unity3D;
using Ext.Unity3D.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Quaretra
{
    /// <summary>イベント経験値倍率View</summary>
    public class GameEventExtraExpView : View
    {
        /// <summary>画像</summary>
        [SerializeField] private Image exp;

        /// <summary>EXP画像</summary>
        [SerializeField] private SpritesComponent expSprites;

        /// <summary>終了時間</summary>
        [SerializeField] private Text remainingTime;

        /// <summary>Refresh回数</summary>
        private int refreshCount;

        /// <summary>
        /// Inputs for Refresh. The times are functions, so the countdown reads fresh values every
        /// frame; Dispose resets every field to its default.
        /// </summary>
        public class Param:IDisposable
        {
            ///<summary>開くか</summary>
            public bool isOpen;

            ///<summary>EXPスプライトインデックス</summary>
            public int spriteIndex;

            ///<summary>現在時刻</summary>
            public Func<DateTime> nowFunc;

            ///<summary>終了時刻</summary>
            public Func<DateTime> closeTimeFunc;

            public void Dispose()
            {
                isOpen = false;
                spriteIndex = 0;
                nowFunc = null;
                closeTimeFunc = null;
            }
        }

        ///<summary>更新</summary>
        public void Refresh(Param p)
        {
            // Incremented on every call, including null or closed params, so any earlier countdown
            // sees a different count and stops.
            refreshCount++;
            if(p != null)
            {
                gameObject.SetActive(p.isOpen);

                if(p.isOpen)
                {
                    exp.sprite = expSprites.GetSprite(p.spriteIndex);

                    // The countdown starts only while time remains; a later Refresh ends the
                    // earlier task.
                    if(p.nowFunc() < p.closeTimeFunc())
                    {
                        // The task cancels itself once this component is destroyed or Refresh runs again.
                        var count = refreshCount;
                        var sig = new CancellableSignal(() => this == null || count != refreshCount);
                        CoroutineTaskManager.AddTask(RemainingTimeTask(sig, p));
                    }
                }
            }
            else
            {
                // A null param hides the badge.
                gameObject.SetActive(false);
            }
        }

        ///<summary>残りの時間を表示する</summary>
        private IEnumerator RemainingTimeTask(CancellableSignal signal,Param param)
        {
            var wfef = new WaitForEndOfFrame();
            DateTime now;
            do
            {
                // The time is written before the first cancellation check, so each started task
                // shows it at least once.
                now = param.nowFunc();
                var remainingTime = param.closeTimeFunc() - now;
                UpdateRemainingTime(remainingTime);

                yield return wfef;

                if(CancellableSignal.IsCanceled(signal))
                { 
                    yield break;
                }
            } while( now < param.closeTimeFunc());

            // Reached once now, read before the last yield, is no longer before the close time.
            // The last text written at that point shows zero or less.
            gameObject.SetActive(false);
        }

        ///<summary>残りの時間を表示する</summary>
        public void UpdateRemainingTime(TimeSpan time)
        {
            // The localized format receives days, hours, minutes and seconds as arguments 0 to 3;
            // a negative span gives negative parts.
            remainingTime.text = string.Format(LocaleControl.GetString(117),time.Days,time.Hours,time.Minutes,time.Seconds);
        }
    }
}
