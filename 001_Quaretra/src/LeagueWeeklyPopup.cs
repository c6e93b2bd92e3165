/*
 * Shows the weekly league screen. OnBuild fills the league info, top-ranking and own-info views
 * from Param, lets the caller refresh the ranking list, and jumps the list near the player's rank.
 * OnRefresh starts a coroutine task that updates the remaining time each frame until leagueEndTime
 * passes or the popup is destroyed. Each button raises an EVENT value through DoEvent.
 */
using Ext.Unity3D;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Quaretra
{
    public class LeagueWeeklyPopup : Popup
    {
        public new class Param : Popup.Param
        {
            public LeagueWeeklyLeagueInfoView.Param leagueInfoViewParam;
            public LeagueWeeklyRankingCellView.Param topRankingCellViewParam;
            public LeagueWeeklyMyInfoView.Param myInfoViewParam;
            public Action<LeagueWeeklyLeagueInfoView> rankingListViewRefreshHandler;
            public Func<DateTime> timeFunc;
            public DateTime leagueEndTime;
        }

        public enum EVENT
        {
            Home,
            TheFirst,
            Help,
            RewardInfo,
            Ready,
            Appoint,
        }
        
        [SerializeField]
        private LeagueWeeklyLeagueInfoView leagueInfoView;
        [SerializeField]
        private LeagueWeeklyMyInfoView myInfoView;

        public LeagueWeeklyLeagueInfoView LeagueInfoView
        {
            get { return this.leagueInfoView; }
        }

        public LeagueWeeklyMyInfoView MyInfoView
        {
            get { return this.myInfoView; }
        }

        protected override void OnBuild()
        {
            base.OnBuild();

            var param = this.paramBuffer as Param;
            
            this.leagueInfoView.Refresh(param.leagueInfoViewParam);
            this.leagueInfoView.TopRanking.Refresh(param.topRankingCellViewParam);
            this.myInfoView.Refresh(param.myInfoViewParam);

            // The handler is called without a null check, so Param must supply it.
            param.rankingListViewRefreshHandler(this.leagueInfoView);

            // Aims four entries before the player's rank; rank 10 jumps to data index 6, and ranks
            // below 5 give zero or a negative index.
            int jumpIndex = LeagueWeeklyControl.League.MyRanking.Rank - 4;
            leagueInfoView.RankingListView.JumpToDataIndex(jumpIndex, false);
        }

        protected override void OnRefresh()
        {
            base.OnRefresh();
            
            var param = this.paramBuffer as Param;
            // The signal reports cancelled once this component is destroyed, relying on Unity's
            // overloaded null comparison.
            var cancelSignal = new Ext.Async.CancellableSignal(() => this == null);
            
            CoroutineTaskManager.AddTask(this.RemainingTimeTask(cancelSignal, param));
        }

        IEnumerator RemainingTimeTask(Ext.Async.CancellableSignal signal, Param param)
        {
            var wfef = new WaitForEndOfFrame();

            DateTime now;
            do
            {
                // The current time comes from the caller's timeFunc, not the system clock.
                now = param.timeFunc();
                // Before the end, the view shows the remaining span; once now reaches
                // leagueEndTime, it is marked as ended instead.
                if (now < param.leagueEndTime)
                {
                    TimeSpan remainingTime = param.leagueEndTime - now;
                    this.leagueInfoView.UpdateRemainingTime(remainingTime);
                }
                else
                {
                    this.leagueInfoView.SetEndTime();
                }

                // Waits for the end of the frame, then stops without touching the views if the
                // popup was destroyed meanwhile.
                yield return wfef;

                if (Ext.Async.CancellableSignal.IsCanceled(signal))
                {
                    yield break;
                }
            } while (now < param.leagueEndTime);

            // Reached only after the loop sees the end time, leaving the view in its ended state.
            this.leagueInfoView.SetEndTime();
        }
        
        public void OnHome()
        {
            this.DoEvent(EVENT.Home);
        }

        public void OnTheFirst()
        {
            this.DoEvent(EVENT.TheFirst);
        }

        public void OnHelp()
        {
            this.DoEvent(EVENT.Help);
        }

        public void OnRewardInfo()
        {
            this.DoEvent(EVENT.RewardInfo);
        }

        public void OnReady(GameObject go)
        {
            // Ready passes the clicked object along with the event.
            this.DoEvent(EVENT.Ready, go);
        }

        public void OnAppoint()
        {
            this.DoEvent(EVENT.Appoint);
        }
    }
}
