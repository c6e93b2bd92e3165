/*
 * Wraps each CollectEventData record from Storage in a Data object, keyed by code in the static
 * Map that Open builds. Data turns locale keys into text and reads missing timestamps as 0. It
 * also builds each image path once and registers both paths with AssetControl as soon as the
 * record is wrapped. UpdateEventList, run at the end of Open, sorts Map into OpenEventList (inside
 * the display term now) and WaitingEventList (start still in the future). IsUpdateWaitingEventList
 * and IsUpdateOpenEventList let a caller poll whether those lists have gone stale, so it knows
 * when to call UpdateEventList again.
 */
using Ext;
using Ext.Unity3D;
using Ext.Unity3D.UI;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Quaretra.Network.Model.Asset;
using Quaretra.Network.Storage;
using static Ext.Unity3D.Cdn.WWWFile;

namespace Quaretra
{
    public class CollectEventDataWrapper
    {
        /// <summary>
        /// Collect Event Data 정보
        /// </summary>
        public class Data
        {
            private CollectEventData data;

            private DownloadPath eventItemImagePath;
            private DownloadPath eventBgImagePath;

            public Data(CollectEventData data)
            {
                this.data = data;

                // Reading the two properties here builds and caches both paths, so the images are
                // queued for download when the record is wrapped rather than when first shown.
                AssetControl.AddDownloadPath(EventItemImagePath);
                AssetControl.AddDownloadPath(EventBgImagePath);
            }

            public long Code => data.code64;
            public string ItemName => LocaleControl.GetString(data.itemLocale);
            public string EventDescription => LocaleControl.GetString(data.titleLocale);
            public string GeneralBoxDescription => LocaleControl.GetString(data.descLocale1);
            public string PremiumBoxDescription => LocaleControl.GetString(data.descLocale2);
            public int GeneralBoxOpenItemValue => data.openItemValue1;
            public int PremiumBoxOpenItemValue => data.openItemValue2;
            public int GeneralBoxOpenCooltime => data.openItemCooltime1;
            public int PremiumBoxOpenCooltime => data.openItemCooltime2;
            public int PremiumBoxOpenDiamondValue => data.openItemValue3;
            public int PremiunBoxOpenMaxCount => data.openItemMaxcount;
            /// <summary>
            /// Rebuilt from the record by ToTerm on every read; IsDisplayed and the list split in
            /// UpdateEventList both depend on it.
            /// </summary>
            public Term DisplayTerm => data.ToTerm(1, -1);
            /// <summary>
            /// A missing start time reads as 0, so such an event is never put in WaitingEventList,
            /// because 0 is not later than a positive current time in milliseconds.
            /// </summary>
            public long StartAt => data.timeStartAt != null ? (long)data.timeStartAt : 0;
            public long GetItemEndAt => data.timeGetItemEndAt != null ? (long)data.timeGetItemEndAt : 0;
            public long EndAt => data.timeEndAt != null ? (long)data.timeEndAt : 0;

            public DownloadPath EventItemImagePath
            {
                get
                {
                    // Built on first read and reused afterwards; the inputs are the record's field
                    // and Code, which do not change for this object.
                    if (eventItemImagePath == null)
                    {
                        eventItemImagePath = AssetPathControl.ToImagePath(
                            data.eventItemImage, 
                            AssetPathControl.PATH_FOLDER_IMAGE_COLLECT_EVENT_ITEM, 
                            Code.ToString(),
                            null);
                    }
                    return eventItemImagePath;
                }
            }

            public DownloadPath EventBgImagePath
            {
                get
                {
                    if (eventBgImagePath == null)
                    {
                        eventBgImagePath = AssetPathControl.ToImagePath(
                            data.eventBgImage, 
                            AssetPathControl.PATH_FOLDER_IMAGE_COLLECT_EVENT_BG, 
                            Code.ToString(),
                            null);
                    }
                    return eventBgImagePath;
                }
            }

            public bool IsDisplayed(DateTime now)
            {
                return DisplayTerm.Contains(now);
            }
        }

        /// <summary>
        /// Gates GetData and UpdateEventList; Map is only set while this is true.
        /// </summary>
        public static bool IsOpened { get; private set; }

        public static Dictionary<long, Data> Map { get; private set; }
        public static List<Data> OpenEventList { get; private set; }
        public static List<Data> WaitingEventList { get; private set; }

        public static void Open()
        {
            // Closing first makes a repeated Open drop the previous Map and build it again from
            // Storage.
            Close();
            IsOpened = true;

            Map = new Dictionary<long, Data>(Storage<long, CollectEventData>.Count);
            var collectEventCount = Storage<long, CollectEventData>.First;
            while (collectEventCount != null)
            {
                var element = collectEventCount.Value;
                // Storage is walked as a linked list of key/value nodes. Map.Add throws on a
                // repeated key, which would stop Open partway with IsOpened already true.
                collectEventCount = collectEventCount.Next;

                var data = new Data(element.Value);
                Map.Add(element.Key, data);
            }

            // Fills the two lists at once so they match the moment Open ran.
            UpdateEventList();
        }

        public static void Close()
        {
            if (IsOpened)
            {
                IsOpened = false;
                Map = null;
            }
        }

        public static Data GetData(long code)
        {
            if (IsOpened)
            {
                Data data = null;
                if (Map.TryGetValue(code, out data))
                {
                    return data;
                }
            }

            return null;
        }

        public static void UpdateEventList()
        {
            if (IsOpened)
            {
                // The lists are created once and then cleared and reused. Close does not reset
                // them, so after Close they still hold the last split.
                if (OpenEventList == null)
                {
                    OpenEventList = new List<Data>();
                }
                OpenEventList.Clear();

                if (WaitingEventList == null)
                {
                    WaitingEventList = new List<Data>();
                }
                WaitingEventList.Clear();

                // Two clocks are used: the DateTime for the term check and the millisecond value
                // for the start-time comparison.
                var now = TimeControl.CurrentTime;
                var enumerator = Map.GetEnumerator();
                while (enumerator.MoveNext())
                {
                    // An exception for one entry skips only that entry; the loop goes on with the
                    // rest.
                    try
                    {
                        Data element = enumerator.Current.Value;

                        // The display term is checked first, so an event inside its term goes only
                        // to OpenEventList. An event outside its term whose start has passed (for
                        // example StartAt 1000 with a current time of 2000 ms) goes into neither
                        // list.
                        if (element.IsDisplayed(now))
                        {
                            OpenEventList.Add(element);
                        }
                        else if (element.StartAt > TimeControl.CurrentTimeMs)
                        {
                            WaitingEventList.Add(element);
                        }
                    }
                    catch (Exception) { }
                }
            }
        }

        /// <summary>
        /// Returns true as soon as any waiting event has entered its display term, which means the
        /// split is out of date and UpdateEventList should run again.
        /// </summary>
        public static bool IsUpdateWaitingEventList()
        {
            if (WaitingEventList != null)
            {
                var now = TimeControl.CurrentTime;

                for (int i = 0; i < WaitingEventList.Count; i++)
                {
                    var data = WaitingEventList[i];
                    if (data.IsDisplayed(now))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Only the first open event is checked. The method returns true when that event has left
        /// its display term; later entries in the list are not looked at.
        /// </summary>
        public static bool IsUpdateOpenEventList()
        {
            if (OpenEventList != null && OpenEventList.Count > 0)
            {
                var now = TimeControl.CurrentTime;
                var data = OpenEventList[0];

                if (data.IsDisplayed(now))
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }
            return false;
        }
    }
}
