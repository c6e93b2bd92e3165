/*
 * Builds a static table of card inventory expansion store products keyed by code from the Storage
 * list of CardInvenExpandStoreData. Open resets the table and wraps each record; GetDatas then
 * returns the products whose current expansion count equals a given number. Each entry resolves
 * its payment category once when it is built. It also registers its large and small product
 * images, choosing the Korean or English image set from the language active at that moment.
 */
using System;
using System.Collections.Generic;
using Quaretra.Network.Model.Asset;
using Quaretra.Network.Storage;
using Ext;
using static Ext.Unity3D.Cdn.WWWFile;

namespace Quaretra
{
    public class CardInvenExpandStoreDataWrapper
    {
        /// <summary>
        /// 모델 데이터 맵.
        /// </summary>
        public static Dictionary<short, Data> Map
        {
            // Null until Open runs and again after Close.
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
            Map = new Dictionary<short, Data>(Storage<short, CardInvenExpandStoreData>.Count);

            LinkedListNode<KeyValuePair<short, CardInvenExpandStoreData>> node = Storage<short, CardInvenExpandStoreData>.First;
            while (node != null)
            {
                KeyValuePair<short, CardInvenExpandStoreData> pair = node.Value;
                node = node.Next;

                Data data = new Data(pair.Value);
                // Add throws on a repeated key, which stops Open with IsOpened already true.
                Map.Add(pair.Key, data);
            }
        }

        /// <summary>
        /// 폐쇄.
        /// </summary>
        public static void Close()
        {
            if (IsOpened)
            {
                // The guard makes a repeated Close do nothing.
                IsOpened = false;

                Map = null;
            }
        }

        /// <summary>
        /// 카드 인벤 확장 스토어 데이터 취득
        /// </summary>
        /// <param name="count">확장 횟수</param>
        /// <returns>데이터</returns>
        public static List<Data> GetDatas(int count)
        {
            // Returns null when the table is closed. When open it returns a new list, possibly
            // empty, in Dictionary enumeration order, with no display-period filter and no sort by
            // Index.
            if (IsOpened)
            {
                List<Data> results = new List<Data>();

                foreach (KeyValuePair<short, Data> pair in Map)
                {
                    Data data = pair.Value;

                    // Exact match only: a count of 2 returns every product whose
                    // CurrentExpandCount is 2.
                    if (data.CurrentExpandCount == count)
                    {
                        results.Add(data);
                    }
                }

                return results;
            }

            return null;
        }

        /// <summary>
        /// 데이터
        /// </summary>
        public class Data
        {
            /// <summary>
            /// The wrapped record; most properties read straight from it.
            /// </summary>
            CardInvenExpandStoreData data;

            /// <summary>
            /// 제품 이미지 경로 한국어
            /// </summary>
            DownloadPath productImagePathKR;

            /// <summary>
            /// 제품 이미지 경로 영어
            /// </summary>
            DownloadPath productImagePathUS;

            /// <summary>
            /// 제품 스몰 이미지 경로 한국어
            /// </summary>
            DownloadPath productSmallImagePathKR;

            /// <summary>
            /// 제품 스몰 이미지 경로 영어
            /// </summary>
            DownloadPath productSmallImagePathUS;

            /// <summary>
            /// 생성자.
            /// </summary>
            /// <param name="data">다운로드 데이터</param>
            public Data(CardInvenExpandStoreData data)
            {
                this.data = data;

                // Resolved once from the record's raw payment code, so PaymentType is a fixed
                // value rather than a live lookup.
                PaymentType = AssetControl.GetItemCategory(this.data.paymentType);

                // Registers only the image set for the language active now. After a language
                // change, the other set is built on its first read but is not registered here.
                AssetControl.AddDownloadPath(ProductImagePath);
                AssetControl.AddDownloadPath(ProductSmallImagePath);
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
                    // Not cached: each read asks the record for a new Term, which IsDisplayed then
                    // checks.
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
            /// 현재 확장 횟수.
            /// </summary>
            public int CurrentExpandCount
            {
                get
                {
                    return data.currentExpandCount;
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
                    // Korean uses the KR image and the "_kr_l" suffix; every other language falls
                    // back to the US image and "_us_l". Each variant is cached in its own field,
                    // so switching language returns the matching path without rebuilding it.
                    if (LocaleControl.LanguageBuiltInType == Language.Korean)
                    {
                        if (productImagePathKR == null)
                        {
                            productImagePathKR = AssetPathControl.ToImagePath(data.productImageKR, AssetPathControl.PATH_FOLDER_IMAGE_STORE_CARD_INVEN_EXPAND, Code.ToString(), "_kr_l");
                        }
                        return productImagePathKR;
                    }
                    else
                    {
                        if (productImagePathUS == null)
                        {
                            productImagePathUS = AssetPathControl.ToImagePath(data.productImageUS, AssetPathControl.PATH_FOLDER_IMAGE_STORE_CARD_INVEN_EXPAND, Code.ToString(), "_us_l");
                        }
                        return productImagePathUS;
                    }
                }
            }

            /// <summary>
            /// 제품 스몰 이미지 경로
            /// </summary>
            public DownloadPath ProductSmallImagePath
            {
                get
                {
                    // Same language split as ProductImagePath, using the small images and the
                    // "_kr_s" and "_us_s" suffixes, each cached separately.
                    if (LocaleControl.LanguageBuiltInType == Language.Korean)
                    {
                        if (productSmallImagePathKR == null)
                        {
                            productSmallImagePathKR = AssetPathControl.ToImagePath(data.productSmallImageKR, AssetPathControl.PATH_FOLDER_IMAGE_STORE_CARD_INVEN_EXPAND, Code.ToString(), "_kr_s");
                        }
                        return productSmallImagePathKR;
                    }
                    else
                    {
                        if (productSmallImagePathUS == null)
                        {
                            productSmallImagePathUS = AssetPathControl.ToImagePath(data.productSmallImageUS, AssetPathControl.PATH_FOLDER_IMAGE_STORE_CARD_INVEN_EXPAND, Code.ToString(), "_us_s");
                        }
                        return productSmallImagePathUS;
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
                // Checks the given time against a freshly built DisplayTerm. The caller supplies
                // the time, so many products can be judged against the same instant.
                return DisplayTerm.Contains(now);
            }
        }
    }
}
