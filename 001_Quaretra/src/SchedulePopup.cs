/*
 * Shows a schedule list, an extra-experience view and a countdown to an expiry time. OnBuild makes
 * the popup the scroller's delegate. Each OnRefresh reloads the list from position zero, refreshes
 * the extra view and starts a new countdown coroutine. The scroller then pulls its row count and
 * cell views back through GetNumberOfCells and GetCellView, which read cellParams from the same
 * Param buffer, so cellParams must be set before a refresh. A press inside a cell is raised as
 * EventType.Button through DoEvent.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Ext.Unity3D;
using Ext.Async;
using EnhancedUI.EnhancedScroller;
using UnityEngine;
using UnityEngine.UI;

namespace Quaretra
{
    public class SchedulePopup
        : Popup
        , IEnhancedScrollerDelegate
    {
        /// <summary>
        /// timeFunc supplies the current time on every countdown frame, and expiredTime is the
        /// moment the countdown runs toward.
        /// </summary>
        new public class Param
            : Popup.Param
        {
            public Func< DateTime > timeFunc;
            public List< ScheduleCellView.Param > cellParams;
            public GameEventExtraExpView.Param extraExpParam;
            public DateTime expiredTime;
        }

        [SerializeField]
        Text remainingTime;

        [SerializeField]
        EnhancedScroller
          enhancedScroller;
        [SerializeField]
        EnhancedScrollerCellView
          cellViewPrefab;
        [SerializeField]
        float
          cellViewSize;

        [SerializeField]
        GameEventExtraExpView
          extraExpView;

        public enum EventType : int
        {
            Button = 0
        }

        protected override void OnBuild()
        {
            base.OnBuild();

            // Must be in place before ReloadData in OnRefresh, because the scroller asks its
            // delegate for the cell count, sizes and views.
            enhancedScroller.Delegate
              = this;
        }

        protected override void OnRefresh()
        {
            base.OnRefresh();

            Param param = ( Param )paramBuffer;

            enhancedScroller.ReloadData(
              scrollPosition: 0.0f
            );

            extraExpView.Refresh(
              param.extraExpParam
            );

            // The predicate turns true once the popup is destroyed, since a destroyed Unity object
            // compares equal to null; the countdown checks it after each frame.
            var signal
              = new CancellableSignal( () => this == null );

            CoroutineTaskManager.AddTask(
              RemainingTimeTask( signal, param )
            );
        }

        public void SetExpiredTime(DateTime expiredTime)
        {
            Param param = ( Param )paramBuffer;
            param.expiredTime = ScheduleControl.ExpiredTime;
        }

        /// <summary>
        /// Stores the new list and extra-exp data in the shared Param buffer, then refreshes the
        /// popup so the scroller and views read the new values.
        /// </summary>
        public void Refresh(
            List< ScheduleCellView.Param > cellParams,
            GameEventExtraExpView.Param extraExpParam
        )
        {
            Param param = ( Param )paramBuffer;

            param.cellParams
              = cellParams;
            param.extraExpParam
              = extraExpParam;

            Refresh();
        }

        /// <summary>
        /// Writes the countdown text, then waits for the end of the frame, until now reaches
        /// expiredTime or the signal is canceled. The days, hours, minutes and seconds of
        /// expiredTime minus now fill the localized format; for example, 1 day 2 h 3 min 4 s left
        /// passes 1, 2, 3, 4.
        /// </summary>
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
      
                var remainingTime
                  = ( param.expiredTime - now );
                
                this.remainingTime.text
                  = string.Format(
                      LocaleControl.GetString( 117L )
                    , remainingTime.Days
                    , remainingTime.Hours
                    , remainingTime.Minutes
                    , remainingTime.Seconds
                    );

                // The wait comes before the cancel check, so the text is written at least once
                // even when the signal is already canceled.
                yield return wfef;

                if ( CancellableSignal.IsCanceled( signal ) )
                {
                    yield break;
                }
            }
            while ( now < param.expiredTime );
        }

        /// <summary>
        /// The row count is the length of cellParams; a null list throws here.
        /// </summary>
        public int GetNumberOfCells(
            EnhancedScroller scroller
        )
        {
            Param param = ( Param )paramBuffer;
            return param.cellParams.Count;
        }

        /// <summary>
        /// Every row gets the same serialized height, whatever dataIndex is.
        /// </summary>
        public float GetCellViewSize(
              EnhancedScroller scroller
            , int dataIndex
        )
        {
            return cellViewSize;
        }

        /// <summary>
        /// Takes a view for the prefab from the scroller, names it after its data index and binds
        /// it to that row's params. The bound callback raises EventType.Button with the clicked
        /// object.
        /// </summary>
        public EnhancedScrollerCellView GetCellView(
              EnhancedScroller scroller
            , int dataIndex
            , int cellIndex
            )
        {
            Param param = (Param)paramBuffer;

            var cellView
              = scroller.GetCellView( cellViewPrefab )
              as ScheduleCellView;

            // When the prefab's view is not a ScheduleCellView, the cast gives null and that null
            // is returned without setup.
            if ( cellView != null )
            {
                cellView.gameObject.name = dataIndex.ToString();
                cellView.dataIndex = dataIndex;
                cellView.cellIndex = cellIndex;

                cellView.SetData(
                      param.cellParams[ dataIndex ]
                    , go => DoEvent( EventType.Button, go )
                );
            }

            return cellView;
        }
    }
}
