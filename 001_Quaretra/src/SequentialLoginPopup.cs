/*
 * Waiting popup that shows a title and a countdown to endTime, then invokes a callback and closes
 * when the time is reached. OnBuild sets the title and starts a per-frame coroutine. The coroutine
 * reads the time from timeFunc, writes the minutes or seconds left, and calls WaitEnd once time
 * has run out. The coroutine stops when the popup is destroyed.
 */
using Ext.Async;
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace Quaretra
{
    public class SequentialLoginPopup
        : MessagePopup
    {
        new public class Param
            : MessagePopup.Param
        {
            public string
                waitTitleText;
            public string
                remainingTimeText;
            public string[]
                dotText;
            public Func<DateTime>
                timeFunc;
            public DateTime
                endTime;
            public float
                dotChangeTime;

            public OnWaitEndEventListener
                onWaitEndEventListener;
        }

        public delegate void OnWaitEndEventListener();

        [SerializeField]
        Text
            waitTitle;

        [SerializeField]
        Text
            remainingTime;

        protected override void OnBuild()
        {
            base.OnBuild();

            var param
                = ( Param )paramBuffer;

            waitTitle.text
                = param.waitTitleText;

            var signal
                = new CancellableSignal( () => this == null );

            Ext.Unity3D.CoroutineTaskManager.AddTask(
                  RemainingTimeTask( signal, param )
            );
        }

        IEnumerator RemainingTimeTask(
              CancellableSignal signal
            , Param param
        )
        {
            var wfef = new WaitForEndOfFrame();
            DateTime now;

            do
            {
                now = param.timeFunc();

                // Before endTime only the text changes. In the iteration where time has run out,
                // WaitEnd runs here, the loop then ends, and WaitEnd is called once more below.
                if ( now < param.endTime )
                {
                    var remainingTime
                        = ( param.endTime - now );

                    UpdateRemainingTime(remainingTime);
                }
                else
                {
                    WaitEnd(param);
                }

                yield return wfef;

                if ( CancellableSignal.IsCanceled( signal ) )
                {
                    yield break;
                }
            }
            while ( now < param.endTime );

            WaitEnd(param);
        }

        /// <summary>
        /// Shows minutes when at least one whole minute remains and seconds otherwise: 90 s left
        /// has TotalMinutes 1.5 and shows Minutes 1, while 45 s left shows Seconds 45.
        /// </summary>
        void UpdateRemainingTime(TimeSpan remainingTime)
        {
            string font = string.Empty;

            if (remainingTime.TotalMinutes >= 1)
            {
                font = string.Format(LocaleControl.GetString( 20403916L ), remainingTime.Minutes);
            }
            else
            {
                font = string.Format(LocaleControl.GetString( 20403917L ), remainingTime.Seconds);
            }

            this.remainingTime.text = font;
        }
        
        /// <summary>
        /// Does nothing while SystemControl.IsPaused is true. Otherwise it invokes the optional
        /// listener first and then closes the popup.
        /// </summary>
        void WaitEnd(Param param)
        {
            if (SystemControl.IsPaused == false)
            {
                if (param.onWaitEndEventListener != null)
                {
                    param.onWaitEndEventListener();
                }

                Close();
            }
        }
    }
}
