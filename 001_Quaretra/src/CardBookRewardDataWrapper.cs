/*
 * Builds a static table of card book rewards keyed by code from the Storage list of
 * CardBookRewardData and answers lookups by code. Open resets through Close and then wraps each
 * stored record; after Close, GetData returns null until Open runs again. Each entry passes its
 * record to the Product base, and its reward icon path is resolved through
 * ExtraResourceDataWrapper at the moment it is read.
 */
using System.Collections.Generic;
using Quaretra.Network.Model.Asset;
using Quaretra.Network.Storage;
using Ext.Debugging;

namespace Quaretra
{
    public sealed class CardBookRewardDataWrapper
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

            Map = new Dictionary<short, Data>();

            // Walks the Storage list from head to tail. An empty Storage leaves an empty but open
            // Map.
            LinkedListNode<KeyValuePair<short, CardBookRewardData>> node = Storage<short, CardBookRewardData>.First;
            while (node != null)
            {
                KeyValuePair<short, CardBookRewardData> pair = node.Value;
                node = node.Next;

                Data data = new Data(pair.Value);
                // Add throws on a repeated key, which stops Open with IsOpened already set.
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
                IsOpened = false;

                Map = null;
            }
        }

        /// <summary>
        /// 데이터 취득
        /// </summary>
        /// <param name="code">코드</param>
        /// <returns>데이터</returns>
        public static Data GetData(short code)
        {
            // Returns null when the table is closed or when no reward has this code.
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
        /// 데이터
        /// </summary>
        public class Data : Product
        {
            /// <summary>
            /// The same record that was given to the Product base, kept here for the
            /// reward-specific fields.
            /// </summary>
            CardBookRewardData data;

            /// <summary>
            /// 생성자.
            /// </summary>
            /// <param name="data">다운로드 데이터</param>
            public Data(CardBookRewardData data) : base(data)
            {
                this.data = data;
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
            /// 레벨.
            /// </summary>
            public short Level
            {
                get
                {
                    return data.level;
                }
            }

            /// <summary>
            /// 하트
            /// 
            /// 일반 하트.
            /// </summary>
            public long HeartValue
            {
                get
                {
                    return data.heartValue;
                }
            }

            /// <summary>
            /// 보상 아이콘 경로.
            /// </summary>
            public Ext.Unity3D.Cdn.WWWFile.DownloadPath RewardIconPath
            {
                get
                {
                    // The icon is looked up on every read rather than cached, so the result
                    // follows whatever ExtraResourceDataWrapper holds at that time. The local
                    // named data hides the field, which is why the record is reached through
                    // this.data.
                    ExtraResourceDataWrapper.Data data = ExtraResourceDataWrapper.GetData(this.data.rewardIcon);
                    if (data != null)
                    {
                        return data.DownloadPath;
                    }
                    // ExtraResourceDataWrapper has no entry for this icon code.
                    return null;
                }
            }
        }
    }
}
