/*
 * Holds attendance state for the session: the per-day reward items, the consecutive count and the
 * comeback-user status. Open creates an empty ItemList and, when none exists, a placeholder
 * comeback status. GetAttendanceInfo then fills ItemList from AttendanceDataWrapper.DisplayList
 * paired with the server's taken flags, so Open must run first. Close drops the list and the
 * comeback status and resets LastOpenTime. The comeback properties all read ComebackUserData,
 * which SetComebackAttendanceInfo replaces with data from the server.
 */
using static Quaretra.Network.Client;
using Quaretra.Network.Command;
using Quaretra.Network.Model.Asset;
using Quaretra.Network.Model.Entity;
using Ext.Debugging;
using System;
using System.Collections.Generic;
using Quaretra.Network.Storage;

namespace Quaretra
{
    public class AttendanceControl
    {
        /// <summary>
        /// Values run from 1 for JAN to 12 for DEC. GetMonthText uses JAN and DEC as its bounds.
        /// </summary>
        public enum MONTH_TEXT : int
        {
            JAN = 1, 
            FEB,
            MAR,
            APR,
            MAY,
            JUN,
            JUL,
            AUG,
            SEP,
            OCT,
            NOV,
            DEC,
        }
       
        #region Memeber Variable
        /// <summary>
        /// Pairs one day's attendance data with whether its reward has been taken. IsTakeReward
        /// stays settable after construction.
        /// </summary>
        public class AttendanceItem
        {
            public AttendanceItem (AttendanceDataWrapper.Data data, bool isTakeReward)
            {
                Data = data;
                IsTakeReward = isTakeReward;
            }

            public AttendanceDataWrapper.Data Data { get; private set; }
            public bool IsTakeReward { set; get; }
        }

        public class ComebackUserStatus
        {
            public ComebackUserStatus(ComebackAttendanceDataWrapper.Data data, bool isComebackUser, short comebackDay, short rewardedDay)
            {
                Data = data;
                IsComebackUser = isComebackUser;
                ComebackDay = comebackDay;
                RewardedDay = rewardedDay;
                // Records the day of the month when this status was created, which IsComebackUser
                // compares against the current day.
                GetInfoDay = TimeControl.CurrentTime.Day;
            }

            public ComebackAttendanceDataWrapper.Data Data { get; private set; }
            public bool IsComebackUser { set; get; }
            public short ComebackDay { set; get; }
            public short RewardedDay { set; get; }
            public int GetInfoDay { set; get; }
        }

        #endregion

        #region Member Function

        public static bool IsOpened { get; private set; }
        public static List<AttendanceItem> ItemList { get; private set; }
        public static short ConsecutiveCount { get; private set; }        
        /// <summary>
        /// Compared and then overwritten by IsValid. Close resets it to
        /// Ext.SystemExtension.DateNone.
        /// </summary>
        public static DateTime LastOpenTime { set; get; }        
        public static ComebackUserStatus ComebackUserData { get; private set; }

        #region Event Listeners        
        public static void Open()
        {
            Close();
            
            IsOpened = true;
            ItemList = new List<AttendanceItem>();            

            // A status set by SetComebackAttendanceInfo while the control was closed survives
            // here. Otherwise, including after Close nulled it, a placeholder is created with
            // IsComebackUser false and both days at -1.
            if(ComebackUserData == null)
            {                
                ComebackUserData = new ComebackUserStatus(null, false, -1, -1);                
            }            
        }

        public static void Close()
        {
            if (IsOpened == true)
            {
                IsOpened = false;
                ItemList = null;
                ComebackUserData = null;
                LastOpenTime = Ext.SystemExtension.DateNone;
            }
        }
        #endregion



        /// <summary>
        /// Day is 1-based, so day 1 maps to ItemList[0]. A day outside 1 to Count, or a closed
        /// control, returns null.
        /// </summary>
        public static AttendanceItem Find(int day)
        {
            if (IsOpened == true)
            {
                int index = day - 1;
                if (index >= 0 && index < ItemList.Count)
                {
                    return ItemList[index];
                }
            }
            return null;
        }

        /// <summary>
        /// Public static fields rather than constants, so these codes can be reassigned at run
        /// time.
        /// </summary>
        public static short PackageBoxCode = 206;
        public static short AnniversaryCode = 207;

        /// <summary>
        /// Returns an empty string for any value outside 1 to 12. Otherwise it casts the number to
        /// MonthType and returns that value's ToString result.
        /// </summary>
        public static string GetMonthText(int month)
        {
            if (month < (int)MONTH_TEXT.JAN || month > (int)MONTH_TEXT.DEC)
            {
                return string.Empty;
            }
            return ((MonthType)month).ToString();
        }

        /// <summary>
        /// Returns true when now differs from LastOpenTime in year or in day of year, and always
        /// stores now afterwards. For example, with LastOpenTime on day 40, a call on day 40 of the
        /// same year returns false, while day 41 returns true and becomes the new reference.
        /// </summary>
        public static bool IsValid(DateTime now)
        {
            bool isMonthDifference = now.Year != LastOpenTime.Year;
            bool isDayDifference = now.DayOfYear != LastOpenTime.DayOfYear;
            LastOpenTime = now;            
            return isMonthDifference || isDayDifference;
        }

        /// <summary>
        /// Reads ComebackUserData, so that status must have been set by Open or
        /// SetComebackAttendanceInfo. If the status was created on today's day of the month, the
        /// stored flag is returned as is. On a later day, a ComebackDay equal to the comeback day
        /// count yields false. For example, with 7 entries in the map, ComebackDay 7 gives false.
        /// </summary>
        public static bool IsComebackUser
        {
            get
            {
                var data = ComebackUserData;
                if(data.GetInfoDay == TimeControl.CurrentTime.Day)
                {
                    return ComebackUserData.IsComebackUser;
                }
                if (data.ComebackDay == ComebackAttendanceDayCount)
                {                      
                    return false;
                }                
                return ComebackUserData.IsComebackUser;
            }
        }
        /// <summary>
        /// True for users who are not comeback users. For comeback users it is true only once
        /// RewardedDay equals ComebackDay, so ComebackDay 3 with RewardedDay 2 gives false.
        /// </summary>
        public static bool IsRewardedComebackAttendance
        {
            get
            {
                if (IsComebackUser)
                {
                    return ComebackUserData.ComebackDay == ComebackUserData.RewardedDay;
                }
                return true;
            }
        }

        /// <summary>
        /// Zero-based position of the current comeback day. ComebackDay 3 gives 2, and the
        /// placeholder status gives -2.
        /// </summary>
        public static int FocusIndex
        {
            get
            {
                return ComebackUserData.ComebackDay - 1;
            }
        }

        public static int RewardedDay
        {
            get
            {
                return ComebackUserData.RewardedDay;
            }
        }

        public static int ComebackAttendanceDayCount
        {
            get
            {
                return ComebackAttendanceDataWrapper.Map.Count;
            }
        }
        #endregion

        #region Update Data
        /// <summary>
        /// The data row is fetched with the zero-based index comebackDay - 1. The new status always
        /// marks the user as a comeback user, with GetInfoDay set to today.
        /// </summary>
        public static void SetComebackAttendanceInfo(ComebackAttendanceInfo comebackUserData)
        {            
            var data = ComebackAttendanceDataWrapper.GetData((short)(comebackUserData.comebackDay - 1));            
            ComebackUserData = new ComebackUserStatus(data, true, comebackUserData.comebackDay, comebackUserData.rewardedDay);
        }
        #endregion

        #region Http Action
        public static void GetAttendanceInfo(Action<int> callback)
        {
            AttendanceCommand.getAttendanceInfo((handle, info) =>
            {
                if (handle.isSucceed)
                {
                    // The flags are indexed by position in AttendanceDataWrapper.DisplayList, the
                    // same i as the loop below. A null entry skipped there still uses up its flag.
                    bool[] getTakeReward = info.GetTakeRewardArray();                  
                    ConsecutiveCount = info.consecutiveCount;

                    // ItemList must already exist, so Open has to run before this response
                    // arrives.
                    ItemList.Clear();
                    for (short i = 0; i < AttendanceDataWrapper.DisplayList.Count; i++)
                    {
                        var data = AttendanceDataWrapper.DisplayList[i];
                        if (data == null)
                        {
                            continue;
                        }

                        ItemList.Add(new AttendanceItem(data, getTakeReward[i]));
                    }

                    callback?.Invoke(1000);
                }
                else
                {
                    DebugX.Log(DebugX.Color(handle.code.ToString(), DebugX.COLOR_ERROR));
                    // Failures are reported to the callback as -1000 rather than as the server
                    // code.
                    callback?.Invoke(-1000);
                }
            });
        }

        public static void CheckAttendance(Action<int, bool> callback, string tag = "")
        {
            AttendanceCommand.checkAttendance((handle, isReceiveConsecutiveReward) =>
            {
                if (handle.isSucceed)
                {
                    // Consecutive-attendance mission progress is counted only on success, before
                    // the caller hears back.
                    MissionControl.AttendanceConsecutive();                    
                    callback?.Invoke(1000, isReceiveConsecutiveReward);
                }
                else
                {
                    callback?.Invoke(handle.code, false);
                }
            });
        }

        public static void ComebackAttendanceTakeReward(Action<int> callback, string tag = "")
        {
            AttendanceCommand.comebackAttendanceTakeReward((handle, list) =>
            {
                if (handle.isSucceed)
                {
                    // Rewards are queued for display only when card book registration returns
                    // 1000. The callback receives the registration code either way.
                    CardBookControl.Regist(list, responseCode =>
                    {
                        if (responseCode == 1000)
                        {                            
                            ProvideControl.Clear();
                            ProvideControl.AddRewards(list, "all");                                                        
                        }
                        callback?.Invoke(responseCode);
                    });                                        
                }
                else
                {
                    callback?.Invoke(handle.code);
                }
            });
        }
        #endregion        
    }
}
