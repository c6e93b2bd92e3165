/*
 * Holds the player's schedule list received from the server, along with the derived view that the
 * UI reads. Open parses a JSON array into Map keyed by ObjectId, computes ExpiredTime and builds
 * DisplayList, so each network helper here rebuilds all state from the response when it succeeds.
 * GetMission advances matching schedules that are in progress, then CheckNewMark recomputes
 * IsNewMark, whose setter broadcasts a mark update. GetReward, on success, marks the schedule
 * complete and feeds the reward into ProvideControl. Callers receive result codes: 1000 on
 * success, otherwise the server code or a local one.
 */
#region

using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using static Quaretra.Network.Client;
using Ext.Event;
using Newtonsoft.Json.Linq;
using UnityEngine;

#endregion

namespace Quaretra
{
    public static class ScheduleControl
    {
        //
        //----------------------------------------------------------------------
        #region PROPERTY

        /// <summary>
        ///     접속 여부를 가집니다. 
        /// </summary>
        public static bool IsOpened { get; private set; }

        /// <summary>
        ///     새 표시 여부를 가집니다.
        /// </summary>
        private static bool isNewMark;

        /// <summary>
        ///     새 표시 여부를 가져오거나 설정합니다. 
        /// </summary>
        public static bool IsNewMark
        {
            get
            {
                return ScheduleControl.isNewMark;
            }
            set
            {
                ScheduleControl.isNewMark = value;
                // Every assignment sends the notification, even when the value is unchanged.
                BroadcastTunnel<String, object[]>.Notify("com.quaretra.update.mark", new object[] { "Schedule" });
            }
        }

        /// <summary>
        ///     맵입니다. 
        /// </summary>
        public static Dictionary<long, Schedule> Map { get; private set; }

        /// <summary>
        /// 출력 목록입니다.
        /// </summary>
        public static List<Schedule> DisplayList { get; private set; }

        /// <summary>
        /// 완료 목록입니다.
        /// </summary>
        public static List<Schedule> CompleteList { get; private set; }


        /// <summary>
        /// The hour of the day at which ExpiredTime falls; it must stay within 0 to 23, or the
        /// DateTime constructor in RefreshExpiredTime throws.
        /// </summary>
        public static int InitTime = 2;
        public static DateTime ExpiredTime { get; private set; }

        /// <summary>
        /// 마지막 스케줄 시간을 사용합니다.
        /// </summary>
        public static DateTime LastExpiredTime
        {
            get
            {
                // Stored in PlayerPrefs as a string produced by Ext.TimeExtension; when the key is
                // absent, the string "-1" is converted instead.
                return Ext.TimeExtension.MsStringToDateTime(PlayerPrefs.GetString("eaicvknafag", "-1"));
            }

            set
            {
                PlayerPrefs.SetString("eaicvknafag", Ext.TimeExtension.DateTimeToUnixTimeMsString(value));
            }
        }

        #endregion

        //
        //----------------------------------------------------------------------
        #region PREDICATE

        /// <summary>
        ///     접속합니다. 
        /// </summary>
        /// <param name="responseResult"> 마니아스로부터 수신된 결과 정보 개체. </param>
        public static void Open(System.Object responseResult)
        {
            Close();

            // 데이터를 초기화합니다. 
            IsOpened = true;
            // Open replaces all previous schedules. The result must be a JArray, and a repeated
            // ObjectId makes Map.Add throw.
            Map = new Dictionary<long, Schedule> (32);

            JArray argJson = (JArray)responseResult;
            for(JToken scheduleToken = argJson.First; null != scheduleToken; scheduleToken = scheduleToken.Next)
            {
                Schedule schedule = new Schedule (scheduleToken);
                Map.Add (schedule.ObjectId, schedule);
            }

            // ExpiredTime and DisplayList are rebuilt only after Map is filled, because
            // UpdateDisplayList reads Map and needs IsOpened to be set.
            RefreshExpiredTime ();
            UpdateDisplayList ();
        }

        /// <summary>
        ///     접속을 해제합니다. 
        /// </summary>
        public static void Close()
        {
            if(IsOpened)
            {
                // CompleteList is left in place and is cleared on the next UpdateDisplayList.
                IsOpened = false;

                Map = null;
                DisplayList = null;
            }
        }

        public static void RefreshExpiredTime()
        {
            // Picks the next occurrence of InitTime o'clock. With InitTime 2, a time of 01:30
            // gives 02:00 the same day, while 02:00 or 14:00 gives 02:00 the next day.
            System.DateTime currTime = TimeControl.CurrentTime;
            if (currTime.Hour >= InitTime)
            {
                currTime = currTime.AddDays(1);
            }

            ScheduleControl.ExpiredTime = new System.DateTime(currTime.Year, currTime.Month, currTime.Day, InitTime, 0, 0);
        }
        /// <summary>
        /// 출력 목록을 갱신합니다.
        /// </summary>
        public static void UpdateDisplayList()
        {
            if(IsOpened)
            {
                if (null == DisplayList)
                    DisplayList = new List<Schedule>();

                if (null == CompleteList)
                    CompleteList = new List<Schedule>();

                // Both lists are reused and emptied, so references held elsewhere see the new
                // contents.
                DisplayList.Clear();
                CompleteList.Clear();

                Dictionary<long, Schedule>.Enumerator enumerator = Map.GetEnumerator();

                while(enumerator.MoveNext())
                {
                    try
                    {
                        Schedule schedule = enumerator.Current.Value;
                        if (schedule.Status != ScheduleStatus.COMPLETE)
                            DisplayList.Add(schedule);
                        else
                            CompleteList.Add(schedule);
                    }
                    catch(Exception)
                    {
                    }
                }

                // Unfinished schedules are sorted by ascending Priority, then by Index; completed
                // ones are sorted by Index and placed last. Example: A (priority 2, index 1), B
                // (priority 1, index 5) and completed C (index 0) give the order B, A, C.
                DisplayList.Sort((l, r) => { return l.Priority > r.Priority ? 1 : (l.Priority < r.Priority ? -1 : (l.Index > r.Index ? 1 : (l.Index < r.Index ? -1 : 0))); });
                CompleteList.Sort((l, r) => { return l.Index < r.Index ? -1 : (l.Index > r.Index ? 1 : 0); });
                DisplayList.AddRange(CompleteList);
            }
        }

        /// <summary>
        /// 새로운 마크를 체크합니다.
        /// </summary>
        public static void CheckNewMark()
        {
            // A schedule waiting for its reward sets the mark first. Otherwise, a mismatch between
            // ExpiredTime and the stored LastExpiredTime also sets it. DisplayList must exist, so
            // this needs a prior Open.
            for(int i=0; i<DisplayList.Count; ++i)
            {
                Schedule schedule = DisplayList[i];
                if (schedule.Status == ScheduleStatus.BEFORE_REWARD)
                {
                    IsNewMark = true;
                    return;
                }
            }

            if (ExpiredTime != LastExpiredTime)
            {
                IsNewMark = true;
                return;

            }

            IsNewMark = false;
        }

        /// <summary>
        /// 해당 미션을 찾습니다.
        /// </summary>
        /// <param name="type">미션 타입.</param>
        /// <param name="listener" >찾은 해당 미션 설정 클래스를 처리합니다.</param>
        public static void GetMission(MissionType type, System.Func<MissionDataWrapper.Data, int> listener)
        {
            if(IsOpened)
            {
                for(int i=0; i<DisplayList.Count; ++i)
                {
                    Schedule schedule = DisplayList[i];
                    if (null == schedule || schedule.Status != ScheduleStatus.PROGRESS)
                        continue;

                    // The listener is called once for each matching schedule in progress, and its
                    // return value is the amount passed to IncreaseValue.
                    MissionDataWrapper.Data data = schedule.MissionData;
                    if (null == data)
                        continue;

                    if(data.Type == type)
                    {
                        schedule.IncreaseValue(listener(data), schedule);
                    }
                }

                // CheckNewMark runs once after the loop, even when nothing matched.
                CheckNewMark();
            }
        }

        /// <summary>
        /// 광고 오픈을 해야하는 스케쥴을 찾습니다.
        /// </summary>
        public static Schedule GetOpenADSchedule()
        {
            // Returns the first BEFORE_AD schedule in display order, or null if there is none.
            for (int i = 0; i < DisplayList.Count; ++i)
            {
                Schedule schedule = DisplayList[i];
                if (null != schedule && schedule.Status == ScheduleStatus.BEFORE_AD)
                    return schedule;
            }

            return null;
        }

        /// <summary>
        /// 데이터를 확인합니다.
        /// </summary>
        public static void CheckData()
        {
            if (null != ADControl.adInfoMap)
            {
                // 스케줄 정보
                ADControl.Data adSchedule = ADControl.GetData(ADType.SCHEDULE);
                if (null != adSchedule)
                {
                    // When the schedule ad is disabled, only the first BEFORE_AD schedule found is
                    // switched to BEFORE_PAYMENT, locally and without a request.
                    if (!adSchedule.data.isEnable)
                    {
                        Schedule schedule = GetOpenADSchedule();
                        if(null != schedule)
                            schedule.Status = ScheduleStatus.BEFORE_PAYMENT;
                    }
                }
            }
        }

        /// <summary>
        /// 스케줄 리스트 요청
        /// </summary>
        /// <param name="callback"> 반환값 </param>
        public static void GetSchedule(Action<int> callback)
        {
            Network.Command.ScheduleCommand.getScheduleData(handle =>
            {
                if (handle.isSucceed)
                {
                    // 데이터를 접속합니다. 
                    ScheduleControl.Open(handle.response.result);
                    CheckData();

                    if (null != callback)
                        callback(1000);
                }
                else
                {
                    if (null != callback)
                        callback(handle.code);
                }
            });
        }

        public static int InitScheduleCount = 3;
        public static int OpenDiamondCost = 10;

        public static void AddSchedule(Schedule schedule, Action<int> callback, bool isOpenByAD)
        {
            // The diamond check happens before any request: if the player has fewer than
            // OpenDiamondCost diamonds, the callback gets -6001 and nothing is sent. Opening by ad
            // skips the check.
            if(false == isOpenByAD && UserControl.Diamond < OpenDiamondCost)
            {
                if (null != callback)
                    callback(-6001);

                return;
            }

            // The schedule's ObjectId and its current Status, cast to short, are sent with the
            // request.
            Network.Command.ScheduleCommand.addScheduleOpen(handle =>
            {
                if (handle.isSucceed)
                {
                    // 다이아 감소
                    if (false == isOpenByAD)
                    {
                        // Diamonds are deducted locally only after the server accepts, and always
                        // by the fixed OpenDiamondCost.
                        int diamond = ScheduleControl.OpenDiamondCost;
                        UserControl.DecreaseDiamond(diamond);
                        TrackingControl.TrackEvent("01_economy", "05_useDiamond", "Normal", "Schedule", "Quantity", (long)diamond, "Schedule", (long)diamond);
                    }

                    ScheduleControl.Open(handle.response.result);
                    CheckData();

                    if (null != callback)
                        callback(1000);
                }
                else
                {
                    if (null != callback)
                        callback(handle.code);
                }

            }, schedule.ObjectId, (short)schedule.Status);
        }

        public static void GetReward(Schedule schedule, Action<int, bool> callback)
        {
            Network.Command.ScheduleCommand.getScheduleReward(
                (handle, info) =>
                {
                    if (handle.isSucceed)
                    {
                        // The reward is registered in the card book first. The remaining steps run
                        // only when that registration returns 1000, and the callback then receives
                        // the registration code instead of handle.code.
                        CardBookControl.Regist(info.reward, (responseCode) =>
                        {
                            bool isOpenExpMissionExGameEvent = false;

                            if (responseCode == 1000)
                            {
                                schedule.Status = ScheduleStatus.COMPLETE;
                                UpdateDisplayList();

                                // ProvideControl is emptied and refilled under its default tag, so
                                // it holds only this reward; it records nothing unless
                                // ProvideControl is open.
                                ProvideControl.Clear();
                                ProvideControl.AddRewards(info.reward);


                                MissionControl.ScheduleComplete(1);

                                // 추가 경혐치
                                if (0 < info.extraExp)
                                {
                                    GameEventControl.AddExtraExp(info.extraExp);

                                    // The second callback argument is true only when extra
                                    // experience was granted and the MISSION_EXP event is not
                                    // open.
                                    if (!GameEventControl.IsOpenGameEvent(GameEventType.MISSION_EXP))
                                        isOpenExpMissionExGameEvent = true;
                                }

                                TrackingBusinessControl.SendProvideList(info.reward, "Normal", "Schedule", "Schedule");
                                TrackingControl.TrackEvent(
                                        "05_schedule"
                                    ,   "01_clear"
                                    ,   null
                                    ,   null
                                    ,   "Quantity"
                                    ,   1
                                    ,   schedule.IconType == 0 ? "Normal" : "Addition"
                                    ,   1);
                            }

                            if (null != callback)
                                callback(responseCode, isOpenExpMissionExGameEvent);
                        });
                    }
                    else
                    {
                        if (null != callback)
                            callback(handle.code, false);
                    }

                }, schedule.ObjectId);
        }

        static void CardBookRegist(System.Collections.Generic.List<Network.Model.Entity.RecentProvide> list, Action<int> callback)
        {
 
        }

        #endregion
    }
}
