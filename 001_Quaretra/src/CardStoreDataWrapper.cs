/*
 * Builds a static table of card store products keyed by code from the Storage list of
 * CardStoreData. It also keeps DisplayList, the subset whose display period holds the current
 * time, ordered by Index. Open resets, wraps each record and then fills DisplayList; Close drops
 * both collections. Each product resolves its payment category when built and registers one
 * product image, picked as Korean or English from the active language.
 */
using System;
using System.Collections.Generic;
using Quaretra.Network.Model.Asset;
using Quaretra.Network.Storage;
using Ext;
using Ext.Debugging;
using static Ext.Unity3D.Cdn.WWWFile;

namespace Quaretra
{
    public class CardStoreDataWrapper
    {
        /// <summary>
        /// 모델 데이터 맵.
        /// </summary>
        public static Dictionary<short, Data> Map
        {
            // Null until Open runs and again after Close. It holds every product, whether or not
            // it is currently displayed.
            get;
            private set;
        }

        /// <summary>
        /// 모델 데이터 표시 리스트
        /// </summary>
        public static List<Data> DisplayList
        {
            // A snapshot taken when UpdateDisplayList last ran. It does not change as time passes
            // until that method is called again.
            get;
            private set;
        }

        /// <summary>
        /// 개봉 여부.
        /// </summary>
        public static bool IsOpened
        {
            get;
            private set;
        }

        /// <summary>
        /// 개방.
        /// </summary>
        public static void Open()
        {
            Close();

            IsOpened = true;

            // Sized from Storage.Count up front so the dictionary does not need to grow during the
            // loop.
            Map = new Dictionary<short, Data>(Storage<short, CardStoreData>.Count);

            LinkedListNode<KeyValuePair<short, CardStoreData>> node = Storage<short, CardStoreData>.First;
            while (node != null)
            {
                KeyValuePair<short, CardStoreData> pair = node.Value;
                node = node.Next;

                Data data = new Data(pair.Value);
                // Add throws on a repeated key, which stops Open with IsOpened already true.
                Map.Add(pair.Key, data);
            }

            // Filters by the time at this call. Products whose period starts or ends later need
            // another call to UpdateDisplayList.
            UpdateDisplayList();
        }

        /// <summary>
        /// 폐쇄.
        /// </summary>
        public static void Close()
        {
            if (IsOpened)
            {
                IsOpened = false;

                Map = null;

                DisplayList = null;
            }
        }

        /// <summary>
        /// 데이터 취득
        /// </summary>
        /// <param name="code">코드</param>
        /// <returns>데이터</returns>
        public static Data GetData(short code)
        {
            // Returns null when the table is closed or the code is absent. It finds products even
            // when they are outside their display period.
            if (IsOpened)
            {
                Data value = null;

                if (Map.TryGetValue(code, out value))
                {
                    return value;
                }
            }

            return null;
        }

        /// <summary>
        /// 표시 리스트 수정.
        /// </summary>
        public static void UpdateDisplayList()
        {
            if (IsOpened)
            {
                if (DisplayList == null)
                {
                    DisplayList = new List<Data>();
                }

                // Cleared and refilled in place, so code holding the list reference sees the new
                // contents.
                DisplayList.Clear();

                // The time is read once so every product is judged against the same instant.
                DateTime now = TimeControl.CurrentTime;

                foreach (KeyValuePair<short, Data> pair in Map)
                {
                    try
                    {
                        Data data = pair.Value;

                        // Products outside their display period are left out of DisplayList but
                        // stay in Map.
                        if (data.IsDisplayed(now))
                        {
                            DisplayList.Add(data);
                        }
                    }
                    catch (Exception e)
                    {
                        // A product whose check throws is logged and skipped; the rest of the list
                        // is still built.
                        DebugX.LogWarning(e);
                    }
                }

                // Sorts by ascending Index, so displayed products with Index 5, 2 and 9 come out
                // as 2, 5, 9. The sort is not stable for equal Index values.
                DisplayList.Sort((l, r) => l.Index.CompareTo(r.Index));
            }
        }

        /// <summary>
        /// 데이터
        /// </summary>
        public class Data
        {
            /// <summary>
            /// The wrapped record; most properties read straight from it.
            /// </summary>
            CardStoreData data;

            /// <summary>
            /// 제품 이미지 경로 한국어
            /// </summary>
            DownloadPath productImagePathKR;

            /// <summary>
            /// 제품 이미지 경로 영어
            /// </summary>
            DownloadPath productImagePathUS;

            /// <summary>
            /// 생성자.
            /// </summary>
            /// <param name="data">다운로드 데이터</param>
            public Data(CardStoreData data)
            {
                this.data = data;

                // Resolved once from the record's raw payment code, so PaymentType does not change
                // after construction.
                PaymentType = AssetControl.GetItemCategory(this.data.paymentType);

                // Only the image for the language active at construction is built and registered
                // here.
                AssetControl.AddDownloadPath(ProductImagePath);
            }

            /// <summary>
            /// 코드
            /// </summary>
            public short Code
            {
                get
                {
                    return data.code;
                }
            }

            /// <summary>
            /// 전시 기간.
            /// </summary>
            public Term DisplayTerm
            {
                get
                {
                    // Not cached: each read asks the record for a new Term.
                    return data.ToTerm(5, -5);
                }
            }

            /// <summary>
            /// 인덱스.
            /// 
            /// 표시될 순서.
            /// </summary>
            public int Index
            {
                get
                {
                    return data.index;
                }
            }

            /// <summary>
            /// 수량
            /// </summary>
            public int Quantity
            {
                get
                {
                    return data.quantity;
                }
            }

            /// <summary>
            /// 보너스 수량
            /// </summary>
            public int BonusQuantity
            {
                get
                {
                    return data.bonusQuantity;
                }
            }

            /// <summary>
            /// 결재 종류
            /// 
            /// 1: 캐쉬
            /// 2: 인게임캐쉬
            /// </summary>
            public ItemCategory PaymentType
            {
                get;
                private set;
            }

            /// <summary>
            /// 가격
            /// </summary>
            public int Price
            {
                get
                {
                    return data.price;
                }
            }

            /// <summary>
            /// 태그 아이콘
            /// 
            /// 없으면 -1
            /// </summary>
            public short TagIcon
            {
                get
                {
                    return data.tagIcon;
                }
            }

            /// <summary>
            /// 이벤트 코드
            /// </summary>
            public string EventCode
            {
                get
                {
                    return data.eventCode;
                }
            }

            /// <summary>
            /// 분석 데이터
            /// 
            /// 타 분석 툴을 위한 정보
            /// </summary>
            public string AnalyticsData
            {
                get
                {
                    return data.analyticsData;
                }
            }

            /// <summary>
            /// 제품 이미지 경로
            /// </summary>
            public DownloadPath ProductImagePath
            {
                get
                {
                    // Korean picks the KR image and the "_kr" suffix; every other language picks
                    // the US image and "_us". Each variant is cached in its own field, so
                    // switching language returns the matching path.
                    if (LocaleControl.LanguageBuiltInType == Language.Korean)
                    {
                        if (productImagePathKR == null)
                        {
                            productImagePathKR = AssetPathControl.ToImagePath(data.productImageKR, AssetPathControl.PATH_FOLDER_IMAGE_STORE_CARD, Code.ToString(), "_kr");
                        }
                        return productImagePathKR;
                    }
                    else
                    {
                        if (productImagePathUS == null)
                        {
                            productImagePathUS = AssetPathControl.ToImagePath(data.productImageUS, AssetPathControl.PATH_FOLDER_IMAGE_STORE_CARD, Code.ToString(), "_us");
                        }
                        return productImagePathUS;
                    }
                }
            }

            /*
             * 기능
             */

            /// <summary>
            /// 표시 가능 여부.
            /// </summary>
            /// <param name="now">시간.</param>
            /// <returns>표시 가능 여부</returns>
            public bool IsDisplayed(DateTime now)
            {
                // Checks the given time against a freshly built DisplayTerm; UpdateDisplayList
                // passes one shared time to every product.
                return DisplayTerm.Contains(now);
            }
        }
    }
}
