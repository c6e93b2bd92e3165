/*
 * Holds the current collect event: the user's state from the server (held item count, premium box
 * open count and last open time), paired with the definition of the first open event from
 * CollectEventDataWrapper. GetCollectEventInfo fetches that state and SetData wraps it in Data;
 * ClearData puts a zeroed state in its place. PlayGotcha opens a box, registers the received cards
 * through CardBookControl, and only then updates the counts, open time and diamonds and broadcasts
 * an update. Premium box availability combines a daily reset, a cooldown in hours and a daily
 * maximum. Several helpers dereference EventData or WrapperData without a null check, so state
 * must be set before they run.
 */
using static Quaretra.Network.Client;
using Quaretra.Network.Command;
using Quaretra.Network.Model.Entity;
using Ext;
using Ext.Event;
using Ext.Unity3D.Cdn;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Quaretra
{
    public static class CollectEventControl
    {
        public class Data
        {
            public CollectEventInfo data;
            /// <summary>
            /// The wrapper is looked up from the first open event, not from the passed data, so
            /// building a Data needs an open event; with none, GetOpenCollectEventData returns null
            /// and reading Code throws.
            /// </summary>
            public Data(CollectEventInfo data)
            {
                this.data = data;
                this.wrapperData = CollectEventDataWrapper.GetData(CollectEventControl.GetOpenCollectEventData().Code);
            }
            public CollectEventDataWrapper.Data wrapperData { get; private set; }
        }

        public static bool IsOpened { get; private set; } = false;
        public static Data collectEventData { get; private set; } = null!;

        //선호도이벤트 아이템 갯수
        public static int CollectEventItem
        {
            // Reads and writes EventData directly, so it throws when no data is set.
            get { return EventData.itemHaveCount; }
            set { EventData.itemHaveCount = value; }
        }

        //선호도이벤트 데이터
        public static CollectEventInfo EventData
        {
            get
            {
                if (collectEventData != null)
                    return collectEventData.data;

                return null!;
            }
        }

        //선호도이벤트 서버 데이터
        public static CollectEventDataWrapper.Data WrapperData
        {
            get
            {
                if (collectEventData != null)
                    return collectEventData.wrapperData;

                return null!;
            }
        }

        /// <summary>
        /// Stamped by SetData and ClearData with the time the state was stored.
        /// </summary>
        public static DateTime LastRequestTime { get; private set; } = default!;
        public static bool isRequest = false;
        public static DateTime popupOpenTime = default!;
        public static void Open()
        {
            Close();
            IsOpened = true;
        }
        /// <summary>
        /// Clearing collectEventData makes EventData and WrapperData return null until SetData or
        /// ClearData runs again.
        /// </summary>
        public static void Close()
        {
            if (!IsOpened)
                return;

            IsOpened = false;
            collectEventData = null!;
        }
        public static void SetData(CollectEventInfo data)
        {
            // A null argument is ignored, keeping the previous data and LastRequestTime.
            if (data != null)
            {
                LastRequestTime = TimeControl.CurrentTime;
                collectEventData = new Data(data);
            }

        }

        public static CollectEventDataWrapper.Data GetOpenCollectEventData()
        {
            if (CollectEventDataWrapper.OpenEventList != null && CollectEventDataWrapper.OpenEventList.Count > 0 && CollectEventDataWrapper.OpenEventList[0] != null)
                return CollectEventDataWrapper.OpenEventList[0];

            return null!;
        }

        public static bool IsItemCollectTime()
        {
            if (IsEvent())
            {
                DateTime currentTime = TimeControl.CurrentTime;
                // The item end time is stored in milliseconds and converted before it is compared;
                // at or after that moment items can no longer be collected.
                if (currentTime < GetOpenCollectEventData().GetItemEndAt.MsToDateTime())
                    return true;
            }
            return false;
        }

        public static bool IsEvent()
        {
            if (CollectEventDataWrapper.OpenEventList.Count > 0 && CollectEventDataWrapper.OpenEventList[0] != null)
                return true;

            return false;
        }

        public static bool IsUpdateCheckCollectEventList()
        {
            if (CollectEventDataWrapper.IsUpdateOpenEventList() || CollectEventDataWrapper.IsUpdateWaitingEventList())
                return true;

            return false;
        }

        public static bool CheckExceedBoxOpenCount()
        {
            // True once the count reaches the maximum, so a count of 3 against a maximum of 3 is
            // already exceeded.
            if (EventData.premiumBoxOpenCount >= WrapperData.PremiunBoxOpenMaxCount)
                return true;

            return false;
        }

        public static bool CheckEnoughItemCount(CollectEventPresenter.BoxType type)
        {
            // Returns true when the held items are below the cost of the box type; a type other
            // than General or Premium costs 0.
            int value = 0;

            if (type == CollectEventPresenter.BoxType.General)
                value = WrapperData.GeneralBoxOpenItemValue;
            else if (type == CollectEventPresenter.BoxType.Premium)
                value = WrapperData.PremiumBoxOpenItemValue;

            if (CollectEventItem < value)
                return true;

            return false;
        }

        public static void AddPremiumBoxItem(int value)
        {
            // Adds to the held item count; a negative value subtracts.
            EventData.itemHaveCount += value;
        }

        public static void SetPremiumBoxLastOpenTime()
        {
            //오픈 회수를 증가한 시간
            EventData.premiumBoxLastOpenTime = TimeControl.CurrentTime.DateTimeToUnixTimeMs();
        }

        public static DateTime GetPremiumBoxLastOpenTime()
        {
            // DateNone is returned when no data is set or no open time was recorded.
            DateTime time = SystemExtension.DateNone;

            if (EventData != null)
            {
                time = EventData.premiumBoxLastOpenTime.HasValue ? EventData.premiumBoxLastOpenTime.Value.MsToDateTime() : SystemExtension.DateNone;
            }

            return time;
        }

        public static DateTime GetPremiumBoxNextOpenTime()
        {
            DateTime time = SystemExtension.DateNone;

            if (WrapperData != null)
            {
                // The cooldown is in hours: a last open at 10:00 with a cooldown of 4 gives 14:00.
                time = GetPremiumBoxLastOpenTime().AddSeconds(WrapperData.PremiumBoxOpenCooltime * 60 * 60);
            }

            return time;
        }

        public static void AddPremiumBoxOpenCount()
        {
            EventData.premiumBoxOpenCount++;

            // Clamps at the maximum: with a maximum of 3, a count of 3 becomes 4 and is set back
            // to 3.
            if (EventData.premiumBoxOpenCount > WrapperData.PremiunBoxOpenMaxCount)
                EventData.premiumBoxOpenCount = WrapperData.PremiunBoxOpenMaxCount;
        }
        
        public static WWWFile.DownloadPath GetCollectEventItemIconPath()
        {
            if (EventData != null)
                return WrapperData.EventItemImagePath;
            return null!;
        }

        public static bool GetPremiumBoxOpenAvailable()
        {
            if (EventData != null)
            {
                DateTime now = TimeControl.CurrentTime;
                // A last open on another calendar date, including DateNone, makes the box
                // available without checking the cooldown or the count; the count is only held
                // against the maximum on the same day. A count of 3 against a maximum of 3 gives
                // false today and true tomorrow.
                if (GetPremiumBoxLastOpenTime().Date != now.Date)
                    return true;

                if (now < GetPremiumBoxNextOpenTime())
                    return false;

                if (EventData.premiumBoxOpenCount >= WrapperData.PremiunBoxOpenMaxCount)
                    return false;

                return true;
            }

            return false;
        }

        public static void ClearData()
        {
            // A zeroed state with DateNone as the last open time; wrapping it still needs an open
            // event, as Data's constructor does.
            var clearData = new CollectEventInfo()
            {
                itemHaveCount = 0,
                premiumBoxLastOpenTime = SystemExtension.DateNone.DateTimeToUnixTimeMs(),
                premiumBoxOpenCount = 0
            };
            collectEventData = new Data(clearData);
            LastRequestTime = TimeControl.CurrentTime;
        }

        public static void ResetDateAndOpenCount()
        {
            // Keeps the held item count and resets only the premium box counter and time.
            var data = EventData;
            if (data != null)
            {
                data.premiumBoxOpenCount = 0;
                data.premiumBoxLastOpenTime = SystemExtension.DateNone.DateTimeToUnixTimeMs();
            }
        }

        public static void GetCollectEventInfo(System.Action<int> callback)
        {
            // Asks for the state of the first open event; only a 1000 response stores the data.
            PromotionCommand.getCollectEventInfo((NetworkHandler handle, CollectEventInfo data) =>
            {
                switch (handle.code)
                {
                    case 1000:
                        SetData(data);
						callback?.Invoke(1000);
						break;
                    default:
                        callback?.Invoke(handle.code);
						break;
				}
			}, (short)GetOpenCollectEventData().Code);
        }

        public static void PlayGotcha(CollectEventBoxOpenType type, System.Action<int, List<RecentProvide>> callback)
        {
            // Uses the open event's code when one exists, otherwise the code of the stored
            // wrapper.
            short code = IsEvent() ? (short)GetOpenCollectEventData().Code : (short)WrapperData.Code;
            PromotionCommand.playGotcha((NetworkHandler handle, PlayGotcha response) =>
            {
                switch (handle.code)
                {
                    case 1000:
                        // Counters change only after the received cards are registered; if
                        // registration fails, its code and the received items still reach the
                        // callback.
                        CardBookControl.Regist(response.receiveItem, (int responseCode) =>
                        {
                            if(responseCode == 1000)
                            {
                                // All three premium open types count toward the maximum and the
                                // cooldown; only the diamond type also deducts diamonds.
                                if (type == CollectEventBoxOpenType.PremiumBoxFree || type == CollectEventBoxOpenType.PremiumBoxUseItem || type == CollectEventBoxOpenType.PremiumBoxUseDiamond)
                                {
                                    AddPremiumBoxOpenCount();
                                    SetPremiumBoxLastOpenTime();
                                }

                                if (type == CollectEventBoxOpenType.PremiumBoxUseDiamond)
                                    UserControl.DecreaseDiamond(WrapperData.PremiumBoxOpenDiamondValue);

                                // The held count is set to the ticket count the server returned,
                                // not worked out locally.
                                CollectEventItem = response.ticketCount;
                                BroadcastTunnel<string, object[]>.Notify("com.quaretra.update.collectevent", null);
                            }

                            callback?.Invoke(responseCode, response.receiveItem);
                        });
                        break;
                    default:
                        // On a failed request the callback gets the server code and a null list.
                        callback?.Invoke(handle.code, null!);
						break;
				}
			}, code, type);
        }
    }

}
