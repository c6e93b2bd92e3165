/*
 * Builds a static Map, keyed by code, of Data objects that wrap ComebackUserStoreData records from
 * Storage. Each Data exposes price, quantity and analytics fields, and a product image path chosen
 * by the current language that is registered with AssetControl when the record is wrapped.
 * UpdateDisplayList runs at the end of Open and can be called again later. It refills DisplayList
 * with the products whose display term contains the current time, in ascending Index order. Close
 * clears both Map and DisplayList.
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
    public class ComebackUserStoreDataWrapper
    {
        /// <summary>
        /// ComebackUserStore Data 정보
        /// </summary>
        public class Data
        {
            private ComebackUserStoreData data;

            private DownloadPath productImagePathKR;
            private DownloadPath productImagePathUS;

            public Data(ComebackUserStoreData data)
            {
                this.data = data;

                // Only the path for the language active at construction is built and registered
                // here. The other language's path is built only if the property is read after the
                // language changes.
                AssetControl.AddDownloadPath(ProductImagePath);
            }

            public short Code => data.code;
            public string Sku => data.sku;
            public double Price => data.price;
            public int Quantity => data.quantity;
            public int BonusQuantity => data.bonusQuantity;
            public short LimitedCount => data.limitedCount;
            /// <summary>
            /// Rebuilt by ToTerm on every read; IsDisplayed checks the current time against it.
            /// </summary>
            public Term DisplayTerm => data.ToTerm(5, -5);
            public int Index => data.index;
            public string DetailDescription => LocaleControl.GetString(data.productDescription);
            public string AnalyticsData => data.analyticsData;
            public double AnalyticsPrice => data.analyticsPrice;
            public string CurrencyCode => data.currencyCode;

            public DownloadPath ProductImagePath
            {
                get
                {
                    // Korean uses the KR image with the "_kr" suffix, and every other language
                    // uses the US image with "_us". Each path is cached in its own field, so
                    // switching language does not throw away the other path.
                    if (LocaleControl.LanguageBuiltInType == Language.Korean)
                    {
                        if (productImagePathKR == null)
                        {
                            productImagePathKR = AssetPathControl.ToImagePath(data.productImageKR, AssetPathControl.PATH_FOLDER_IMAGE_STORE_COMEBACK_USER, Code.ToString(), "_kr");
                        }
                        return productImagePathKR;
                    }
                    else
                    {
                        if (productImagePathUS == null)
                        {
                            productImagePathUS = AssetPathControl.ToImagePath(data.productImageUS, AssetPathControl.PATH_FOLDER_IMAGE_STORE_COMEBACK_USER, Code.ToString(), "_us");
                        }
                        return productImagePathUS;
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
            Close();
            IsOpened = true;

            Map = new Dictionary<short, Data>(Storage<short, ComebackUserStoreData>.Count);
            var comebackUserStoreDataCount = Storage<short, ComebackUserStoreData>.First;
            while (comebackUserStoreDataCount != null)
            {
                var element = comebackUserStoreDataCount.Value;
                comebackUserStoreDataCount = comebackUserStoreDataCount.Next;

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
            if (IsOpened)
            {
                // The list is created once and cleared on each call, so callers that hold the
                // reference see it refilled.
                if (DisplayList == null)
                {
                    DisplayList = new List<Data>();
                }
                DisplayList.Clear();

                var now = TimeControl.CurrentTime;
                var enumerator = Map.GetEnumerator();
                while (enumerator.MoveNext())
                {
                    // An exception for one product skips only that product.
                    try
                    {
                        Data element = enumerator.Current.Value;
                        if (element.IsDisplayed(now))
                        {
                            DisplayList.Add(element);
                        }
                    }
                    catch (Exception) { }
                }

                // Sorts by ascending Index; for example, Index values 3, 1, 2 come out as 1, 2, 3.
                // List.Sort is not stable, so the order of products with equal Index is not fixed.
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
