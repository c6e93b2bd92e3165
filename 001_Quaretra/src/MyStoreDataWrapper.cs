/*
 * Wraps stored MyStoreData records as Data objects in a static Map and keeps DisplayList as the
 * list of store entries to show. Open rebuilds Map from the Storage linked list and fills
 * DisplayList with every entry through UpdateDisplayList. Only after both are filled does Open
 * call MyStoreControl.Open. Each Data resolves its two icon paths from ExtraResourceDataWrapper
 * once, when it is constructed. Close drops both collections.
 */
using System;
using System.Collections.Generic;
using Quaretra.Network.Model.Asset;
using Quaretra.Network.Storage;
using Ext;
using Ext.Debugging;
using Ext.Unity3D.Cdn;
using UnityEngine;

namespace Quaretra
{
    public sealed class MyStoreDataWrapper
    {
        public class Data
        {
            private MyStoreData data;

            public Data(MyStoreData data)
            {
                this.data = data;


                // Icons are resolved only here. If ExtraResourceDataWrapper has no entry, the path
                // keeps its default null, and later changes to that wrapper are not picked up.
                var d = ExtraResourceDataWrapper.GetData(this.data.icon);
                if (null != d)
                    this.ValueIconPath = d.DownloadPath;


                d = ExtraResourceDataWrapper.GetData(this.data.productIcon);
                if (null != d)
                    this.ProductIconPath = d.DownloadPath;
            }

            /// <summary>
            /// 고유번호
            /// </summary>
            public long Code
            {
                get { return data.code; }
            }

            /// <summary>
            /// 상품종류
            /// </summary>
            public short ProductType
            {
                get { return data.productType; }
            }

            /// <summary>
            /// 상품아이콘 참조 Code
            /// </summary>
            public short ProductIcon
            {
                get { return data.productIcon; }
            }

            /// <summary>
            /// 상품 등급(재화에만 사용)
            /// </summary>
            public short Grade
            {
                get { return data.grade; }
            }

            /// <summary>
            /// 상품 종류(Gold, Item..etc)
            /// </summary>
            public short Type
            {
                get { return data.type; }
            }

            /// <summary>
            /// 상품 제한(-1:무한, N:Max N 구매가능)
            /// </summary>
            public short Limited
            {
                get { return data.limited; }
            }

            /// <summary>
            /// Gashapon상품에만 사용 확률
            /// </summary>
            public double Probability
            {
                get { return data.probability; }
            }

            /// <summary>
            /// 결제방식
            /// </summary>
            public long PaymentType
            {
                get { return data.paymentType; }
            }

            /// <summary>
            /// 보상 아이콘 코드
            /// </summary>
            public short Icon
            {
                get { return data.icon; }
            }

            /// <summary>
            /// 가격
            /// </summary>
            public int Price
            {
                get { return data.price; }
            }

            /// <summary>
            /// 획득 재화량
            /// </summary>
            public int Value
            {
                get { return data.value; }
            }

            /// <summary>
            /// 상품 설명문
            /// </summary>
            public long DescLocale
            {
                get { return data.descLocale; }
            }

            /// <summary>
            /// 추천 코드
            /// </summary>
            public short BestProduct
            {
                get { return data.bestProduct; }
            }
            /// <summary>
            /// 상품종류
            /// </summary>
            public short GoodsType
            {
                get { return data.goodsType; }
            }
            /// <summary>
            /// 카드 종류
            /// </summary>
            public short CardID
            {
                get { return data.cardID; }
            }
            /// <summary>
            /// 카드 등급
            /// </summary>
            public short CardGrade
            {
                get { return data.cardGrade; }
            }


            /// <summary>
            /// Set only by the constructor, and null when no resource was found for the icon code.
            /// ProductIconPath below follows the same rule.
            /// </summary>
            public WWWFile.DownloadPath ValueIconPath
            {
                get;
                private set;
            }

            public WWWFile.DownloadPath ProductIconPath
            {
                get;
                private set;
            }
        }


        public static bool IsOpened
        {
            get;
            private set;
        }

        public static Dictionary<long, Data> Map
        {
            get;
            private set;
        }

        public static List<Data> DisplayList
        {
            get;
            private set;
        }


        public static void Open()
        {
            Close();

            IsOpened = true;
            Map = new Dictionary<long, Data>();
            DisplayList = new List<Data>();

            // Storage keys are short and widen to long for Map, while Code comes from the record
            // itself. A repeated key would make Dictionary.Add throw.
            var l = Storage<short, MyStoreData>.First;
            for (; null != l; l = l.Next)
            {
                var p = l.Value;
                Data d = new Data(p.Value);
                Map.Add(p.Key, d);
            }

            // Both collections are filled before MyStoreControl.Open runs.
            UpdateDisplayList();
            MyStoreControl.Open();
        }

        public static void Close()
        {
            if (IsOpened)
            {
                IsOpened = false;
                Map = null;
                // Once closed, DisplayList is null, so readers must check IsOpened before
                // iterating it.
                DisplayList = null;
            }
        }

        /// <summary>
        /// Null when the wrapper is closed or when the code has no entry.
        /// </summary>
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

        /// <summary>
        /// Does nothing while closed. Otherwise it makes sure DisplayList exists and refills it
        /// with every Map value, without filtering and in dictionary enumeration order. An entry
        /// that throws is logged as a warning and skipped.
        /// </summary>
        public static void UpdateDisplayList()
        {
            if (IsOpened)
            {
                if (null == DisplayList)
                {
                    DisplayList = new List<Data>();
                }
                // The existing instance is cleared, not replaced, so any caller holding a
                // reference sees the same list refilled.
                DisplayList.Clear();

                var now = TimeControl.CurrentTime;
                var e = Map.GetEnumerator();
                while (e.MoveNext())
                {
                    try
                    {
                        var data = e.Current.Value;
                        DisplayList.Add(data);
                    }
                    catch (Exception ex)
                    {
                        DebugX.LogWarning(ex);
                        continue;
                    }
                }
            }
        }
    }
}
