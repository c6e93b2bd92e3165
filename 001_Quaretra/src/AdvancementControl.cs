/*
 * Keeps a static list of advancement missions loaded from the server and handles claiming the
 * advancement. GetAdvancement passes the JSON array to Open, which builds DisplayList sorted by
 * Index, and GetMission adds progress to its unfinished entries. Advancement and
 * ImmediatelyAdvancement both finish in CardBookRegist. Once the card book accepts the rewards,
 * CardBookRegist clears the animation flags, resets UserControl.CanAdvancement, queues the rewards
 * and calls Close. GetAdvancement must therefore run again before the list is used.
 */
using static Quaretra.Network.Client;
using Quaretra.Network.Command;
using Quaretra.Network.Model.Entity;
using Ext.Debugging;
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace Quaretra
{
    public class AdvancementControl
    {
        #region Member Function
        public static bool IsOpened { get; private set; }
        public static List<Advancement> DisplayList { get; private set; }

        #region Event Listeners        
        public static void Open(object responseResult)
        {
            Close();

            IsOpened = true;
            DisplayList = new List<Advancement>();

            var list = (JArray)responseResult;
            for (var item = list.First; item != null; item = item.Next)
            {
                // Each entry is built against whatever UserControl.LevelData holds at the moment
                // Open runs.
                var advancement = new Advancement(item, UserControl.LevelData);
                DisplayList.Add(advancement);
            }

            // Sorted by Index ascending. List.Sort is unstable, so entries with equal Index have
            // no fixed relative order.
            DisplayList.Sort((Advancement l, Advancement r) =>
            {
                return l.Index < r.Index ? -1 : (l.Index > r.Index ? 1 : 0);
            });
        }

        public static void Close()
        {
            if (IsOpened == true)
            {
                IsOpened = false;
                DisplayList = null;
            }
        }
        #endregion

        /// <summary>
        /// For each unfinished entry whose mission type matches, calls listener with its data and
        /// adds the returned amount. Unlike the achievement version, no mark is recomputed
        /// afterwards.
        /// </summary>
        public static void GetMission(MissionType type, Func<MissionDataWrapper.Data, int> listener)
        {
            if (IsOpened == true)
            {                
                for (int i = 0; i < DisplayList.Count; i++)
                {
                    var advancement = DisplayList[i];
                    if (advancement == null || advancement.IsCompleted == true)
                    {
                        continue;
                    }

                    var data = advancement.MissionData;
                    if (data == null)
                    {
                        continue;
                    }

                    if (data.Type == type)
                    {
                        advancement.IncreaseValue(listener(data));
                    }
                }
            }
        }

        /// <summary>
        /// When canAdvancement is true, shows the loading indicator and reloads the list, setting
        /// UserControl.CanAdvancement only on 1000. A failed reload leaves the flag untouched. The
        /// callback runs in every case: after the request finishes, or at once when canAdvancement
        /// is false.
        /// </summary>
        public static void CheckAdvancement(bool canAdvancement, Action callback)
        {
            if (canAdvancement)
            {
                LoadingIndicator.Active();
                GetAdvancement(responseCode =>
                {
                    LoadingIndicator.Complete();
                    if (responseCode == 1000)
                    {
                        UserControl.CanAdvancement = true;
                    }

                    callback?.Invoke();                          
                });
            }
            else
            {
                callback?.Invoke();
            }
        }   
        #endregion                             
        #region Http Action
        public static void GetAdvancement(Action<int> callback)
        {
            AccountCommand.getAdvancement(handle =>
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

        /// <summary>
        /// Claims the advancement and, on success, hands the returned rewards to CardBookRegist,
        /// which reports the final code.
        /// </summary>
        public static void Advancement(Action<int> callback)
        {
            AccountCommand.advancement((handle, list) =>
            {
                if (handle.isSucceed)
                {
                    CardBookRegist(list, callback);
                }
                else
                {
                    callback?.Invoke(handle.code);
                }
            });
        }

        /// <summary>
        /// On success, price is deducted from the local diamond count and tracked before card book
        /// registration runs. A later registration failure does not add the diamonds back.
        /// </summary>
        public static void ImmediatelyAdvancement(int price, Action<int> callback)
        {
            AccountCommand.immediatelyAdvancement((handle, list) =>
            {
                if (handle.isSucceed)
                {
                    UserControl.DecreaseDiamond(price);
                    TrackingControl.TrackEvent(
                        "01_economy",
                        "05_useDiamond",
                        "Normal",
                        "LevelupMission",
                        "Quantity", price,
                        "LevelupMission", price);
                    CardBookRegist(list, callback);
                }
                else
                {
                    callback?.Invoke(handle.code);
                }
            });
        }

        /// <summary>
        /// Shared completion step for both claim paths. It reads DisplayList, so the list must
        /// still be open when registration answers.
        /// </summary>
        static void CardBookRegist(List<RecentProvide> list, Action<int> callback)
        {
            CardBookControl.Regist(list, responseCode =>
            {
                if (responseCode == 1000)
                {

                    for (int i = 0; i < DisplayList.Count; i++)
                    {
                        var advancement = DisplayList[i];                        
                        if (advancement == null)
                        {
                            continue;
                        }
                        advancement.IsAnimation = false;
                    }

                    // The order matters here: the flags are cleared while DisplayList still
                    // exists, and Close runs last and drops it.
                    UserControl.CanAdvancement = false;
                    ProvideControl.Clear();
                    ProvideControl.AddRewards(list, "all");
                    TrackingBusinessControl.SendProvideList(list, "Normal", "LevelupMission", "LevelupMission");
                    Close();
                }
                // The callback receives the registration result whether or not it was 1000.
                callback?.Invoke(responseCode);
            });
        }        
        #endregion                           
    }
}
