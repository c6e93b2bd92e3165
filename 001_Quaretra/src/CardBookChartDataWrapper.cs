/*
 * Builds a static table of card book chart entries keyed by code from the Storage list of
 * CardBookChartData, plus a second list of the same entries ordered by Index. Open resets through
 * Close, wraps each stored record and then fills DisplayList; Close drops both collections. Each
 * wrapped entry hands its photo and name image paths to AssetControl when it is created. GetData
 * returns null while the table is closed, and CardDataWrapper.Data calls it, so this table has to
 * be opened before cards are built.
 */
using System;
using System.Collections.Generic;
using Quaretra.Network.Model.Asset;
using Quaretra.Network.Storage;
using Ext.Debugging;
using static Ext.Unity3D.Cdn.WWWFile;

namespace Quaretra
{
    public sealed class CardBookChartDataWrapper
    {
        /// <summary>
        /// 카드북 데이터 맵.
        /// </summary>
        public static Dictionary<short, CardBookChartDataWrapper.Data> Map
        {
            // Null until Open runs and again after Close. It is keyed by the Storage key, which is
            // also the key GetData looks up.
            get;
            private set;
        }

        /// <summary>
        /// 카드북 데이터 표시 리스트
        /// </summary>
        public static List<CardBookChartDataWrapper.Data> DisplayList
        {
            // Holds the same Data objects as Map rather than copies, ordered by ascending Index.
            // Only UpdateDisplayList rebuilds it.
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

            // The flag is raised before Map is filled and stays raised if the loop throws partway,
            // so a failed Open leaves a partly filled Map in place.
            IsOpened = true;

            Map = new Dictionary<short, Data>();

            DisplayList = new List<Data>();

            // Walks the Storage linked list from its head and reads the next node before wrapping
            // the current one. The loop ends at a null Next, so an empty Storage gives an empty
            // but open Map and DisplayList.
            LinkedListNode<KeyValuePair<short, CardBookChartData>> node = Storage<short, CardBookChartData>.First;
            while (node != null)
            {
                KeyValuePair<short, CardBookChartData> pair = node.Value;
                node = node.Next;

                Data data = new Data(pair.Value);
                // Dictionary.Add throws ArgumentException if Storage yields the same key twice,
                // which stops Open with IsOpened already true.
                Map.Add(pair.Key, data);
            }

            // The ordering is built once here; later changes to Map need another call to refresh
            // it.
            UpdateDisplayList();
        }

        /// <summary>
        /// 폐쇄.
        /// </summary>
        public static void Close()
        {
            // Guarded, so calling Close while already closed does nothing.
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
            // Returns null both when the table is closed and when the code is absent, so a null
            // result alone does not say which case happened.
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

                // The list is cleared and refilled in place, so code holding a reference to
                // DisplayList sees the new contents.
                DisplayList.Clear();

                foreach (KeyValuePair<short, Data> pair in Map)
                {
                    try
                    {
                        Data data = pair.Value;

                        DisplayList.Add(data);
                    }
                    catch (Exception)
                    {
                    }
                }

                // Sorts by ascending Index, so entries with Index 3, 1 and 2 come out as 1, 2, 3.
                // List.Sort is not stable, so entries that share an Index can end up in any order.
                DisplayList.Sort((l, r) => l.Index.CompareTo(r.Index));
            }
        }

        /// <summary>
        /// 데이터
        /// </summary>
        public class Data
        {
            /// <summary>
            /// The wrapped storage record; every property reads through it.
            /// </summary>
            CardBookChartData data;

            /// <summary>
            /// 카드북 사진 경로
            /// </summary>
            DownloadPath cardBookPhotoPath;

            /// <summary>
            /// 카드북 이름 경로
            /// </summary>
            DownloadPath cardBookNamePath;

            /// <summary>
            /// 생성자.
            /// </summary>
            /// <param name="data">다운로드 데이터</param>
            public Data(CardBookChartData data)
            {
                // The path getters run inside the AddDownloadPath calls below, so both paths are
                // built and cached now. Later reads return those same cached objects.
                this.data = data;

                AssetControl.AddDownloadPath(CardBookPhotoPath);
                AssetControl.AddDownloadPath(CardBookNamePath);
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
            /// 카드북 사진 경로.
            /// </summary>
            public DownloadPath CardBookPhotoPath
            {
                get
                {
                    if (cardBookPhotoPath == null)
                    {
                        // Built lazily from the record's photo image name, the card book photo
                        // folder and the code as text, then cached. If ToImagePath returns null,
                        // it is tried again on the next read.
                        cardBookPhotoPath = AssetPathControl.ToImagePath(data.cardAlbumArtistImage, AssetPathControl.PATH_FOLDER_IMAGE_ARTIST_CARD_BOOK_PHOTO, Code.ToString(), null);
                    }
                    return cardBookPhotoPath;
                }
            }

            /// <summary>
            /// 카드북 이름 경로
            /// </summary>
            public DownloadPath CardBookNamePath
            {
                get
                {
                    if (cardBookNamePath == null)
                    {
                        // Same lazy pattern as the photo path, using the name image and the card
                        // book name folder.
                        cardBookNamePath = AssetPathControl.ToImagePath(data.cardAlbumNameImage, AssetPathControl.PATH_FOLDER_IMAGE_ARTIST_CARD_BOOK_NAME, Code.ToString(), null);
                    }
                    return cardBookNamePath;
                }
            }
        }
    }
}
