/*
 * Wraps ConditionStoreData records in Data objects keyed by code in a static Map, following the
 * same Open, GetData and Close pattern as the other store wrappers. Each Data also keeps per-user
 * state in PlayerPrefs, with keys built from the user's ObjectId and the product code (and the sku
 * for the counters): action count, day count, first open time and availability. UpdateDisplayList
 * splits Map into DisplayList (inside the term and not past the limited-day window) and HideList
 * (outside the term). IsUpdateDisplayList polls HideList so a caller knows when to split again.
 */
using Ext;
using Ext.Unity3D;
using Ext.Unity3D.UI;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Quaretra.Network;
using Quaretra.Network.Model.Asset;
using Quaretra.Network.Storage;
using static Ext.Unity3D.Cdn.WWWFile;

namespace Quaretra
{
    public class ConditionStoreDataWrapper
    {
        /// <summary>
        /// ConditionStore Data 정보
        /// </summary>
        public class Data
        {
            private ConditionStoreData data;

            /// <summary>
            /// DateNone marks that the open time has not been loaded from PlayerPrefs yet.
            /// </summary>
            private DateTime openTime = SystemExtension.DateNone;
            private DownloadPath productImagePathKR;
            private DownloadPath productImagePathUS;

            public Data(ConditionStoreData data)
            {
                this.data = data;

                AssetControl.AddDownloadPath(ProductImagePath);
            }

            public short Code => data.code;
            public string Sku => data.sku;
            public double Price => data.price;
            public int Quantity => data.quantity;
            public int BonusQuantity => data.bonusQuantity;
            public Term DisplayTerm => data.ToTerm(5, -5);
            /// <summary>
            /// A term ending at DateTime.MaxValue counts as having no time limit; any other end
            /// date makes this true.
            /// </summary>
            public bool IsTimeLimit
            {
                get
                {
                    if (DisplayTerm.EndAt != DateTime.MaxValue)
                    {
                        return true;
                    }
                    return false;
                }
            }
            public int Index => data.index;
            public string Subject => LocaleControl.GetString(data.popupSubject);
            public string Description => LocaleControl.GetString(data.storeDescription);
            public string DetailDescription => LocaleControl.GetString(data.productDescription);
            public PrintSight PrintSight => data.printSight;
            public ActionType ActionType => data.actionType;
            public short MaxActionCount => data.actionCount;
            public short MaxDayCount => data.dayCount;
            public string AnalyticsData => data.analyticsData;
            public double AnalyticsPrice => data.analyticsPrice;
            public string CurrencyCode => data.currencyCode;
            public short LimitedDay => data.limitedDay;
            public short LimitedCount => data.limitedCount;
            public bool IsLimited => data.isLimited;

            public int ActionCount
            {
                get
                {
                    // Stored per user, per code and per sku, defaulting to 0. Because the sku is
                    // part of the key, a new sku for the same code starts again from 0.
                    return PlayerPrefs.GetInt(string.Format("condition_store_action_{0}_{1}_{2}", UserControl.ObjectId, Code, data.sku), 0);
                }
                set
                {
                    PlayerPrefs.SetInt(string.Format("condition_store_action_{0}_{1}_{2}", UserControl.ObjectId, Code, data.sku), value);
                }
            }
            public int DayCount
            {
                get
                {
                    // Same key scheme as ActionCount but with a separate prefix, so the two
                    // counters never overwrite each other.
                    return PlayerPrefs.GetInt(string.Format("condition_store_day_{0}_{1}_{2}", UserControl.ObjectId, Code, data.sku), 0);
                }
                set
                {
                    PlayerPrefs.SetInt(string.Format("condition_store_day_{0}_{1}_{2}", UserControl.ObjectId, Code, data.sku), value);
                }
            }
            public DateTime OpenTime
            {
                get
                {
                    // The first read loads the stored value. If nothing is stored, the current
                    // time is used and written back through the setter, so the first read fixes
                    // the open time and later reads and sessions return that same moment.
                    if (openTime == SystemExtension.DateNone)
                    {
                        var target = PlayerPrefs.GetString(string.Format("condition_store_open_time_{0}_{1}", UserControl.ObjectId, Code));
                        if (string.IsNullOrEmpty(target))
                        {
                            target = TimeExtension.DateTimeToUnixTimeMsString(TimeControl.CurrentTime);
                        }
                        // The stored string is parsed as a Unix time in milliseconds; long.Parse
                        // throws if it is not numeric.
                        OpenTime = long.Parse(target).MsToDateTime();
                    }
                    return openTime;
                }
                set
                {
                    // Skipping an unchanged value avoids writing the same PlayerPrefs entry again.
                    if (openTime == value)
                    {
                        return;
                    }
                    openTime = value;
                    PlayerPrefs.SetString(string.Format("condition_store_open_time_{0}_{1}", UserControl.ObjectId, Code), TimeExtension.DateTimeToUnixTimeMsString(openTime));
                }
            }

            public DownloadPath ProductImagePath
            {
                get
                {
                    if (LocaleControl.LanguageBuiltInType == Language.Korean)
                    {
                        if (productImagePathKR == null)
                        {
                            productImagePathKR = AssetPathControl.ToImagePath(data.productImageKR, AssetPathControl.PATH_FOLDER_IMAGE_STORE_CONDITION, Code.ToString(), "_kr");
                        }
                        return productImagePathKR;
                    }
                    else
                    {
                        if (productImagePathUS == null)
                        {
                            productImagePathUS = AssetPathControl.ToImagePath(data.productImageUS, AssetPathControl.PATH_FOLDER_IMAGE_STORE_CONDITION, Code.ToString(), "_us");
                        }
                        return productImagePathUS;
                    }
                }
            }

            public bool IsAvailable
            {
                get
                {
                    // The default of 1 means a product counts as available until something sets
                    // this to false.
                    return PlayerPrefs.GetInt(string.Format("condition_store_available_{0}_{1}", UserControl.ObjectId, Code), 1) == 1;
                }
                set
                {
                    PlayerPrefs.SetInt(string.Format("condition_store_available_{0}_{1}", UserControl.ObjectId, Code), value ? 1 : 0);
                }
            }

            public bool IsDisplayed(DateTime now)
            {
                return DisplayTerm.Contains(now);
            }
        }

        public static bool IsOpened { get; private set; }

        public static Dictionary<short, Data> Map { get; private set; }
        public static List<Data> DisplayList { get; private set; }
        public static List<Data> HideList { get; private set; }

        public static void Open()
        {
            // Closing first makes a repeated Open drop Map, DisplayList and HideList before
            // rebuilding.
            Close();
            IsOpened = true;

            Map = new Dictionary<short, Data>(Storage<short, ConditionStoreData>.Count);
            var conditionStoreDataCount = Storage<short, ConditionStoreData>.First;
            while (conditionStoreDataCount != null)
            {
                var element = conditionStoreDataCount.Value;
                conditionStoreDataCount = conditionStoreDataCount.Next;

                var data = new Data(element.Value);
                Map.Add(element.Key, data);
            }

            UpdateDisplayList();
        }

        public static void Close()
        {
            if (IsOpened)
            {
                IsOpened = false;
                Map = null;
                DisplayList = null;
                HideList = null;
            }
        }

        public static Data GetData(short code)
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

        public static void UpdateDisplayList()
        {
            if (IsOpened)
            {
                if (DisplayList == null)
                {
                    DisplayList = new List<Data>();
                }

                if (HideList == null)
                {
                    HideList = new List<Data>();
                }

                DisplayList.Clear();
                HideList.Clear();

                var now = TimeControl.CurrentTime;
                var enumerator = Map.GetEnumerator();
                while (enumerator.MoveNext())
                {
                    try
                    {
                        Data element = enumerator.Current.Value;
                        if (element.IsDisplayed(now))
                        {
                            // The limited-day window runs from the user's creation time plus
                            // LimitedDay days. Take a user created on day 0 with LimitedDay 7:
                            // with no term end, or a term ending on day 30, the product is shown
                            // until day 7; with a term ending on day 5, the second branch shows it
                            // for the whole term. If the window end equals the term end exactly,
                            // neither branch adds it.
                            if(element.LimitedDay > 0)
                            {
                                // UserControl.CreatedAt is read as milliseconds since the Unix
                                // epoch.
                                var userCreateUtc = UserControl.CreatedAt.MsToDateTime();
                                var limitedUtc = userCreateUtc.AddDays(element.LimitedDay);
                                //리미티드 기간 < 종료일
                                if (element.IsTimeLimit == false || limitedUtc < element.DisplayTerm.EndAt)
                                {
                                    //입력 리미티드기간 > 현재시간
                                    if (limitedUtc > now)
                                    {
                                        DisplayList.Add(element);
                                    }
                                }
                                else if(element.IsTimeLimit == true && limitedUtc > element.DisplayTerm.EndAt)
                                {
                                    DisplayList.Add(element);
                                }
                            }
                            else
                            {
                                DisplayList.Add(element);
                            }
                        }
                        else
                        {
                            // Only products outside their term go here. A product inside its term
                            // that the limited-day check rejects lands in neither list, so
                            // IsUpdateDisplayList does not flag it.
                            HideList.Add(element);
                        }
                    }
                    catch (Exception) { }
                }

                // Sorts by ascending Index, as the other store wrappers do; the order of products
                // with equal Index is not fixed.
                DisplayList.Sort((Comparison<Data>)
                    ((Data l, Data r) =>
                    {
                        if (l.Index < r.Index)
                        {
                            return -1;
                        }
                        else if (l.Index > r.Index)
                        {
                            return 1;
                        }
                        return 0;
                    }));
            }
        }

        /// <summary>
        /// Returns true as soon as a hidden product has entered its display term, meaning
        /// UpdateDisplayList should run again. Before the first split, HideList is null and the
        /// result is false.
        /// </summary>
        public static bool IsUpdateDisplayList()
        {
            if (HideList == null)
                return false;

            var now = TimeControl.CurrentTime;

            for (int i = 0; i < HideList.Count; i++)
            {
                var data = HideList[i];
                if (data.IsDisplayed(now))
                {
                    return true;
                }
            }

            return false;
        }
    }
}
