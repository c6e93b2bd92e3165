/*
 * Holds a static cache of achievements received from the server and turns it into one ordered list
 * for display. GetAchievements requests the data and hands the JSON array to Open, which rebuilds
 * Map keyed by code and calls UpdateDisplayList to split the entries into unfinished and completed
 * ones. Map, DisplayList and CompleteList are shared static state that exists only between Open
 * and Close, so the other methods either check IsOpened or expect Open to have run. GetMission
 * feeds mission progress into unfinished entries and refreshes the new mark. GetReward claims a
 * reward and rebuilds the lists once the card book registration succeeds.
 */
using static Quaretra.Network.Client;
using Quaretra.Network.Command;
using Quaretra.Network.Model.Entity;
using System;
using System.Collections.Generic;
using Ext.Debugging;
using Ext.Event;
using Newtonsoft.Json.Linq;
using Ext.Unity3D;

namespace Quaretra
{
    public class AchievementControl
    {
        #region Member Function
        /// <summary>
        /// True between Open and the next Close; GetMission and UpdateDisplayList check it before
        /// touching Map and the lists.
        /// </summary>
        public static bool IsOpened { get; private set; }

        static bool isNewMark = false;
        /// <summary>
        /// The setter broadcasts a mark update with "MyRoom" and "Achievement" on every assignment,
        /// even when the value does not change.
        /// </summary>
        public static bool IsNewMark
        {
            get
            {
                return isNewMark;
            }
            set
            {
                isNewMark = value;
                BroadcastTunnel<string, object[]>.Notify("com.quaretra.update.mark", "MyRoom", "Achievement");
            }
        }
        /// <summary>
        /// Keyed by Achievement.Code. Open fills it with Add, so a duplicate code in the server
        /// array throws out of Open.
        /// </summary>
        public static Dictionary<long, Achievement> Map { get; private set; }
        /// <summary>
        /// After UpdateDisplayList this holds the unfinished achievements first, followed by the
        /// completed ones copied from CompleteList.
        /// </summary>
        public static List<Achievement> DisplayList { get; private set; }
        public static List<Achievement> CompleteList { get; private set; }

        #region Event Listeners.
        public static void Open(object responseResult)
        {
            // Close clears the previous state only when IsOpened is true, so Open always starts
            // from a fresh Map.
            Close();

            IsOpened = true;
            Map = new Dictionary<long, Achievement>(32);

            // The response must be a JArray or the cast throws. An empty array leaves Map and both
            // lists empty.
            var list = (JArray)responseResult;
            for (var item = list.First; item != null; item = item.Next)
            {
                var achievement = new Achievement(item);
                Map.Add(achievement.Code, achievement);
            }

            UpdateDisplayList();
        }

        public static void Close()
        {
            if (IsOpened == true)
            {
                IsOpened = false;
                Map = null;
                DisplayList = null;
                CompleteList = null;
            }
        }
        #endregion

        /// <summary>
        /// Returns true as soon as any time-limited entry is no longer displayed at the current
        /// time, signalling that UpdateDisplayList should run. Returns false when DisplayList is
        /// null.
        /// </summary>
        public static bool IsUpdateDisplayList()
        {
            if (DisplayList != null)
            {
                for (int i = 0; i < DisplayList.Count; i++)
                {
                    var item = DisplayList[i];
                    if (item.Data.IsTimeLimit == true)
                    {
                        var now = TimeControl.CurrentTime;
                        if (item.Data.IsDisplayed(now) == false)
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }
        /// <summary>
        /// Clears and reuses the existing list instances rather than allocating new ones each time.
        /// Does nothing while closed.
        /// </summary>
        public static void UpdateDisplayList()
        {
            if (IsOpened == true)
            {
                if (DisplayList == null)
                {
                    DisplayList = new List<Achievement>();
                }

                if (CompleteList == null)
                {
                    CompleteList = new List<Achievement>();
                }

                DisplayList.Clear();
                CompleteList.Clear();
                var enumerator = Map.GetEnumerator();
                while (enumerator.MoveNext())
                {
                    try
                    {
                        // A failure on one entry is logged and skipped, so the remaining entries
                        // are still placed and sorted.
                        var achievement = (Achievement)enumerator.Current.Value;
                        if (achievement.IsCompleted == true)
                        {
                            CompleteList.Add(achievement);
                        }
                        else
                        {
                            DisplayList.Add(achievement);
                        }
                    }
                    catch (Exception e)
                    {
                        DebugX.LogWarning(e);
                    }
                }
                // Unfinished entries sort by Priority ascending, with ties broken by Index
                // ascending. For example, (Priority 2, Index 5) comes before (Priority 2, Index
                // 7), and both follow any Priority 1 entry.
                DisplayList.Sort((l, r) =>
                {
                    return l.Priority > r.Priority ? 1 : (l.Priority < r.Priority ? -1 : (l.Index > r.Index ? 1 : (l.Index < r.Index ? -1 : 0)));
                });
                CompleteList.Sort((l, r) =>
                {
                    return l.Index < r.Index ? -1 : (l.Index > r.Index ? 1 : 0);
                });
                // Completed entries, sorted by Index alone, are appended after every unfinished
                // one.
                DisplayList.AddRange(CompleteList);
            }
        }

        /// <summary>
        /// Sets IsNewMark to true if any unfinished entry has IsReceive set, and to false
        /// otherwise, so the setter broadcasts either way. DisplayList must exist, so Open must
        /// have run.
        /// </summary>
        public static void CheckNewMark()
        {
            for (int i = 0; i < DisplayList.Count; i++)
            {
                var item = DisplayList[i];
                if (item == null)
                {
                    continue;
                }

                if (item.IsCompleted == true)
                {
                    continue;
                }

                if (item.IsReceive == true)
                {
                    IsNewMark = true;
                    return; 
                }
            }
            IsNewMark = false;
        } 
          
        /// <summary>
        /// For each unfinished entry whose mission type matches, calls listener with its mission
        /// data and adds the returned amount through IncreaseValue. Does nothing while closed.
        /// </summary>
        public static void GetMission(MissionType type, Func<MissionDataWrapper.Data, int> listener)
        {
            if (IsOpened == true)
            {
                for (int i = 0; i < DisplayList.Count; i++)
                {
                    var achievement = DisplayList[i];
                    if (achievement == null || achievement.IsCompleted == true)
                    {
                        continue;
                    }

                    var data = achievement.MissionData;
                    if (data == null)
                    {
                        continue;
                    }

                    if (data.Type == type)
                    {
                        achievement.IncreaseValue(listener(data), achievement);
                    }
                }

                // Recomputes the mark, because the added progress may have made an entry
                // receivable.
                CheckNewMark();
            }
        }

        /// <summary>
        /// Gathers every code in Map for the refresh request. Needs Map to be set, so Open must
        /// have run.
        /// </summary>
        static List<long> GetAchievemtList()
        {
            List<long> achievementList = new List<long>();
            var enumerator = Map.GetEnumerator();
            while (enumerator.MoveNext())
            {
                try
                {
                    var achievement = (Achievement)enumerator.Current.Value;
                    achievementList.Add(achievement.Code);
                }
                catch (Exception e)
                {
                    DebugX.LogWarning(e);
                }
            }
            return achievementList;
        }
        #endregion


        #region Http Action
        /// <summary>
        /// On success Open rebuilds the cache before the callback receives 1000. On failure the
        /// callback receives the handle's code and the cache is left unchanged.
        /// </summary>
        public static void GetAchievements(Action<int> callback)
        {
            MyRoomCommand.getAchievements(handle =>
            {
                if (handle.isSucceed)
                {
                    Open(handle.response.result);
                    callback?.Invoke(1000);
                }
                else
                {
                    callback?.Invoke(handle.code);
                }
            });
        }

        public static void GetReward(Achievement achievement, Action<int> callback)
        {
            MyRoomCommand.rewardAchievement((handle, list) =>
            {
                if (handle.isSucceed)
                {
                    // The rewards are registered in the card book first. Only when that returns
                    // 1000 does the achievement take the server result, the lists get rebuilt and
                    // the rewards get queued and tracked. The callback always receives the
                    // registration code.
                    CardBookControl.Regist(list, responseCode =>
                    {
                        if (responseCode == 1000)
                        {
                            achievement.SetAchievement((JToken)handle.response.result);
                            UpdateDisplayList();
                            ProvideControl.Clear();
                            ProvideControl.AddRewards(list, "all");
                            TrackingBusinessControl.SendProvideList(list, "Normal", "Achievement", "Achievement");                            
                        }
                        callback?.Invoke(responseCode);
                    });                  
                    
                }
                else
                {
                    callback?.Invoke(handle.code);
                }
            }, achievement.Code);
        }

        /// <summary>
        /// Sends the codes of all cached achievements. The callback receives 1000 on success, but
        /// the cache itself is not changed here.
        /// </summary>
        public static void CheckAchievementsRefresh(Action<int> callback)
        {
            MyRoomCommand.checkAchievement(handle =>
            {
                if (handle.isSucceed)
                {
                    callback?.Invoke(1000);
                }
                else
                {
                    callback?.Invoke(handle.code);
                }
            }, GetAchievemtList());
        }
        #endregion
    }
}
