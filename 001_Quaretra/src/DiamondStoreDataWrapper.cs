/*
 * Builds a static Map, keyed by code, of Data objects that wrap DiamondStoreData records from
 * Storage, and fills DisplayList with the products whose display term holds the current time, in
 * ascending Index order. Each Data exposes price and analytics fields and a product image path
 * chosen by language, which is registered with AssetControl when the record is wrapped. It also
 * holds the DiamondStoreEventDataWrapper events that match its code. Purchases are passed to those
 * events through OnPurchase, and IsEvent reports whether any of them is valid at a given time.
 */
using Ext;
using Ext.Debugging;
using Ext.Unity3D;
using static Ext.Unity3D.Cdn.WWWFile;
using Ext.Unity3D.UI;
using System;
using System.Collections.Generic;
using UnityEngine;
using Quaretra.Network.Model.Asset;
using Quaretra.Network.Storage;

namespace Quaretra
{
    public class DiamondStoreDataWrapper
    {
        /// <summary>
        /// DiamondStore Data 정보
        /// </summary>
        public class Data
        {
            private DiamondStoreData data;

            private DownloadPath productImagePathKR;
            private DownloadPath productImagePathUS;

            public Data(DiamondStoreData data)
            {
                this.data = data;

                // The events are looked up once, here, by this product's code. Changes in
                // DiamondStoreEventDataWrapper show up only after Open wraps the records again.
                Events = DiamondStoreEventDataWrapper.FindWithDiamondCode(Code);
                AssetControl.AddDownloadPath(ProductImagePath);
            }

            public short Code => data.code;
            public string Sku => data.sku;
            public double Price => data.price;
            public int Quantity => data.quantity;
            public int BonusQuantity => data.bonusQuantity;
            public Device TargetDevice => data.targetDevice;
            public Ext.Term DisplayTerm => data.ToTerm(5, -5);
            public int Index => data.index;
            public string AnalyticsData => data.analyticsData;
            public double AnalyticsPrice => data.analyticsPrice;
            public string CurrencyCode => data.currencyCode;
            public short TagIcon => data.tagIcon;
            public short EffectIndex => data.effect;
            public DownloadPath ProductImagePath
            {
                get
                {
                    // Korean uses the KR image with the "_kr" suffix, and every other language
                    // uses the US image with "_us"; each is cached separately on first read.
                    if (LocaleControl.LanguageBuiltInType == Language.Korean)
                    {
                        if (productImagePathKR == null)
                        {
                            productImagePathKR = AssetPathControl.ToImagePath(data.productImageKR, AssetPathControl.PATH_FOLDER_IMAGE_STORE_DIAMOND, Code.ToString(), "_kr");
                        }
                        return productImagePathKR;
                    }
                    else
                    {
                        if (productImagePathUS == null)
                        {
                            productImagePathUS = AssetPathControl.ToImagePath(data.productImageUS, AssetPathControl.PATH_FOLDER_IMAGE_STORE_DIAMOND, Code.ToString(), "_us");
                        }
                        return productImagePathUS;
                    }
                }
            }

            public DiamondStoreEventDataWrapper.Data[] Events { get; private set; }
            /// <summary>
            /// Settable by callers; nothing in this class reads or writes it.
            /// </summary>
            public int DisplayIndex { get; set; }

            /// <summary>
            /// Counts the linked events that are valid at the given time and returns true if there
            /// is at least one; with no linked events it returns false.
            /// </summary>
            public bool IsEvent(DateTime time)
            {
                var count = 0;
                for (int i = 0; i < Events.Length; i++)
                {
                    var element = Events[i];
                    if (element.IsValid(time))
                    {
                        count++;
                    }
                }
                return 0 < count;
            }

            /// <summary>
            /// Each linked event gets one PaymentCount increment for every time its code appears in
            /// the array. For example, codes {3, 3} raise event 3 by two, and codes that match no
            /// linked event are ignored.
            /// </summary>
            public void OnPurchase(short[] eventDataCodes)
            {
                for (int i = 0; i < Events.Length; i++)
                {
                    var element = Events[i];
                    for (int j = 0; j < eventDataCodes.Length; j++)
                    {
                        if (element.Code == eventDataCodes[j])
                        {
                            element.PaymentCount++;
                        }
                    }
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

        public static void Open()
        {
            // Closing first resets Map and DisplayList so a repeated Open rebuilds them from
            // Storage.
            Close();
            IsOpened = true;

            Map = new Dictionary<short, Data>(Storage<short, DiamondStoreData>.Count);
            var diamondDataCount = Storage<short, DiamondStoreData>.First;
            while (diamondDataCount != null)
            {
                var element = diamondDataCount.Value;
                diamondDataCount = diamondDataCount.Next;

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
            // Does nothing until Open has run, because Map is null before then.
            if (IsOpened)
            {
                if (DisplayList == null)
                {
                    DisplayList = new List<Data>();
                }
                // The list is created once and then cleared and refilled on each call.
                DisplayList.Clear();

                var now = TimeControl.CurrentTime;
                var enumerator = Map.GetEnumerator();
                while (enumerator.MoveNext())
                {
                    try
                    {
                        Data element = enumerator.Current.Value;
                        if (element.IsDisplayed(now))
                        {
                            DisplayList.Add(element);
                        }
                    }
                    catch (Exception e)
                    {
                        // Unlike the other wrappers, a failure for one product is logged as a
                        // warning; the product is then skipped.
                        DebugX.LogWarning(e);
                    }
                }

                // Sorts by ascending Index; for example, Index values 5, 2, 9 come out as 2, 5, 9.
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
    }
}
