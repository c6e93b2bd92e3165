/*
 * Groups stored MyRoomData records on two levels. The static Map groups them by artist code, and
 * inside each Category they are grouped by set code into lists ordered by Index. Open walks the
 * Storage linked list, wraps each record in Data and routes it through GetCategory and
 * Category.AddData, creating a Category for an artist's first record. GetDataList then picks one
 * of an artist's sets at random through that Category's CodeList and returns its list. Close drops
 * the whole map.
 */
using System;
using System.Collections.Generic;
using Quaretra.Network.Model.Asset;
using Quaretra.Network.Storage;
using Ext.Unity3D;
using Ext.Unity3D.Cdn;
using UnityEngine;

namespace Quaretra
{
    public sealed class MyRoomDataWrapper
    {
        public class Data
        {
            private MyRoomData data;

            public Data(MyRoomData data)
            {
                this.data = data;
            }

            public long Code
            {
                get { return data.code64; }
            }

            public short Index
            {
                get { return data.index; }
            }

            public short ArtistCode
            {
                get { return data.artist; }
            }

            public short Category
            {
                get { return data.setCode; }
            }

            public string Description
            {
                get { return LocaleControl.GetString(this.data.description); }
            }

        }

        /// <summary>
        /// Holds one artist's records. Map and CodeList are filled together by AddData, so CodeList
        /// names each set code once, in the order first seen.
        /// </summary>
        public class Category
        {
            public Category()
            {
                Map = new Dictionary<short, List<Data>>();
                CodeList = new List<short>();
            }

            /// <summary>
            /// 전체 데이터 맵
            /// </summary>
            public Dictionary<short, List<Data>> Map
            {
                get;
                private set;
            }

            /// <summary>
            /// 데이터 셋 코드 리스트
            /// </summary>
            public List<short> CodeList
            {
                get;
                private set;
            }

            /// <summary>
            /// 데이터 셋 리스트 가져오기
            /// </summary>
            /// <param name="code">Data_Myroom setCode</param>
            /// <returns>code 리스트</returns>
            public List<Data> GetDataList(short code)
            {
                List<Data> list = null;
                if (this.Map.TryGetValue(code, out list))
                {
                    return list;
                }
                return null;
            }

            /// <summary>
            /// 데이터 추가
            /// </summary>
            /// <param name="data">MyRoomData object</param>
            public void AddData(Data data)
            {
                // An existing set is re-sorted by ascending Index after every add, so each list
                // stays ordered. List.Sort is not stable, so records with equal Index may change
                // places. A new set starts with a single element and needs no sort.
                List<Data> list = this.GetDataList(data.Category);
                if (null != list)
                {
                    list.Add(data);
                    list.Sort(delegate(Data l, Data r)
                    {
                        return l.Index < r.Index ? -1 : l.Index > r.Index ? 1 : 0;
                    });
                }
                else
                {
                    list = new List<Data>();
                    list.Add(data);
                    this.Map.Add(data.Category, list);
                }

                // CodeList is checked separately from Map. Both grow only here, so a set code
                // enters CodeList with its first record and is not added again.
                if (false == this.IsContains(data.Category))
                {
                    this.CodeList.Add(data.Category);
                }
            }

            /// <summary>
            /// Linear scan over CodeList; returns false if the list is null.
            /// </summary>
            private bool IsContains(short category)
            {
                if (null != this.CodeList)
                {
                    for (int i = 0; i < this.CodeList.Count; i++)
                    {
                        short code = this.CodeList[i];
                        if (code == category)
                            return true;
                    }
                }
                return false;
            }

        }



        public static bool IsOpened
        {
            get;
            private set;
        }

        public static Dictionary<short, Category> Map
        {
            get;
            private set;
        }

        /// <summary>
        /// 데이터 초기화
        /// </summary>
        public static void Open()
        {
            Close();

            IsOpened = true;
            Map = new Dictionary<short, Category>();
            // The storage key is not used. Records are grouped by ArtistCode instead, so many
            // records share one Map entry.
            var l = Storage<long, MyRoomData>.First;
            for (; null != l; l = l.Next)
            {
                var p = l.Value;
                Data d = new Data(p.Value);

                Category list = GetCategory(d.ArtistCode);
                if (null != list)
                {
                    list.AddData(d);
                }
                else
                {
                    list = new Category();
                    list.AddData(d);
                    Map.Add(d.ArtistCode, list);
                }

            }
        }

        /// <summary>
        /// 데이터 비움.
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
        /// Null when the wrapper is closed or when the artist has no records.
        /// </summary>
        public static Category GetCategory(short artistCode)
        {
            if (IsOpened)
            {
                Category list = null;
                if (Map.TryGetValue(artistCode, out list))
                {
                    return list;
                }

            }
            return null;
        }

        public static List<Data> GetDataList(short artistCode)
        {
            Category category = GetCategory(artistCode);
            if (null != category)
            {
                List<short> list = category.CodeList;
                // A position from the Count.Random extension picks one set code. Every Category
                // built by Open has at least one code, because it is created together with its
                // first AddData.
                int idx = list.Count.Random();

                short key = list[idx];
                return category.GetDataList(key);
            }
            return null;
        }

    }
}
