/*
 * Builds a static table of cards keyed by code from the Storage list of CardData. Each entry links
 * its record to artist, theme, theme type, album, prism, badge and card book chart entries taken
 * from those wrappers when it is constructed. Open resets the table, wraps every record and then
 * fills CardList; IsValid tells whether a card received all five of its required links. Entries
 * register their small and large card images with AssetControl when built, and PreloadLarge and
 * PreloadSmall queue a card's matching image set under a caller-supplied key. Links are looked up
 * only once, so the wrappers they come from have to be filled before Open runs.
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
    /// <summary>
    /// 카드 데이터 관리.
    /// </summary>
    public static class CardDataWrapper
    {
        /// <summary>
        /// 카드 데이터 맵.
        /// </summary>
        public static Dictionary<short, CardDataWrapper.Data> Map
        {
            // Null before Open and again after Close.
            get;
            private set;
        }

        /// <summary>
        /// 카드 리스트.
        /// </summary>
        public static List<CardDataWrapper.Data> CardList
        {
            // Holds the same Data objects as Map, unsorted, in Dictionary enumeration order. Close
            // leaves this list alone; the next Open clears and refills it.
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
            // Resets any earlier table before the new one is built.
            Close();

            IsOpened = true;

            Map = new Dictionary<short, Data>();

            // Walks the Storage list from head to tail. An empty Storage gives an empty Map and an
            // empty CardList.
            LinkedListNode<KeyValuePair<short, CardData>> node = Storage<short, CardData>.First;
            while (node != null)
            {
                KeyValuePair<short, CardData> pair = node.Value;
                node = node.Next;

                Data data = new Data(pair.Value);
                // Add throws on a repeated key, which stops Open with IsOpened already true.
                Map.Add(pair.Key, data);
            }

            // CardList is built only after every card exists, so it reflects the whole Map.
            UpdateCardList();
        }

        /// <summary>
        /// 폐쇄.
        /// </summary>
        public static void Close()
        {
            // Only Map is dropped here. CardList keeps its last contents while the table is
            // closed, and UpdateCardList does nothing until the next Open.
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
            // Returns null when the table is closed or the code is absent.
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
        /// 값 검사.
        /// </summary>
        /// <param name="data">검사할 카드 데이터.</param>
        /// <returns>값.</returns>
        public static bool IsValid(CardDataWrapper.Data data)
        {
            // Checks the artist, theme, large and small theme type, and album links in that order,
            // and fails on the first null. PrismData, BadgeData and ChartData are optional and are
            // not checked. A card that passes will not throw in ChartCode, which reads through
            // ArtistData.
            if (data == null)
            {
                return false;
            }

            if (data.ArtistData == null)
            {
                return false;
            }

            if (data.ThemeData == null)
            {
                return false;
            }

            if (data.ThemeTypeLargeData == null)
            {
                return false;
            }

            if (data.ThemeTypeSmallData == null)
            {
                return false;
            }

            if (data.AlbumData == null)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// 리스트 업데이트.
        /// </summary>
        public static void UpdateCardList()
        {
            if (IsOpened)
            {
                if (CardList == null)
                {
                    // Created on first use. Close never nulls it, so later calls to Open reuse the
                    // same list object.
                    CardList = new List<Data>();
                }

                // Cleared in place, so code holding this list reference sees the rebuilt contents.
                CardList.Clear();

                // Copies every entry with no filtering or sorting. If code order is needed, Sort
                // can use CompareTo.
                foreach (KeyValuePair<short, Data> pair in Map)
                {
                    try
                    {
                        Data data = pair.Value;

                        CardList.Add(data);
                    }
                    catch (Exception)
                    {
                    }
                }
            }
        }

        /// <summary>
        /// 데이터
        /// </summary>
        public class Data : IComparable<Data>
        {
            /// <summary>
            /// The wrapped storage record; the code properties read straight from it.
            /// </summary>
            CardData data;

            /// <summary>
            /// 작은 이미지 경로.
            /// </summary>
            DownloadPath smallImagePath;

            /// <summary>
            /// 큰 이미지 경로.
            /// </summary>
            DownloadPath largeImagePath;

            /// <summary>
            /// 생성자.
            /// </summary>
            /// <param name="model">다운로드 데이터</param>
            public Data(CardData model)
            {
                data = model;

                // Each link is fetched once here and never refreshed. A lookup that returns null
                // leaves that property null for the whole life of the card.
                ArtistData = ArtistDataWrapper.GetData(data.artist);

                ThemeData = ThemeDataWrapper.GetData(data.theme);

                ThemeTypeLargeData = ThemeTypeDataWrapper.GetData(data.themeTypeLarge);

                ThemeTypeSmallData = ThemeTypeDataWrapper.GetData(data.themeTypeSmall);

                AlbumData = AlbumDataWrapper.GetData(data.album);

                PrismData = PrismDataWrapper.GetData(data.prism);

                BadgeData = BadgeDataWrapper.GetData(data.badge);

                // The chart link goes through the artist's ChartCode, so it can only be set when
                // the artist link resolved. CardBookChartDataWrapper must also be open first,
                // since its GetData returns null while closed.
                if (ArtistData != null)
                {
                    ChartData = CardBookChartDataWrapper.GetData(ArtistData.ChartCode);
                }

                // Calling the path getters here builds and caches both image paths before they are
                // handed to AssetControl.
                AssetControl.AddDownloadPath(SmallImagePath);
                AssetControl.AddDownloadPath(LargeImagePath);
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
            /// 카드 종류.
            /// </summary>
            public CardType Type
            {
                get
                {
                    return data.type;
                }
            }

            /// <summary>
            /// 아티스트 코드.
            /// </summary>
            public short ArtistCode
            {
                get
                {
                    return data.artist;
                }
            }

            /// <summary>
            /// 테마 코드.
            /// </summary>
            public short ThemeCode
            {
                get
                {
                    return data.theme;
                }
            }

            /// <summary>
            /// 테마 종류 라지 코드.
            /// </summary>
            public short ThemeTypeLargeCode
            {
                get
                {
                    return data.themeTypeLarge;
                }
            }

            /// <summary>
            /// 테마 종류 스몰 코드.
            /// </summary>
            public short ThemeTypeSmallCode
            {
                get
                {
                    return data.themeTypeSmall;
                }
            }

            /// <summary>
            /// 앨범 코드.
            /// </summary>
            public short AlbumCode
            {
                get
                {
                    return data.album;
                }
            }

            /// <summary>
            /// 차트 코드.
            /// </summary>
            public short ChartCode
            {
                get
                {
                    // Reads through ArtistData, so this throws NullReferenceException when the
                    // artist link is null. Check IsValid or ArtistData first.
                    return ArtistData.ChartCode;
                }
            }

            /// <summary>
            /// 프리즘 코드.
            /// </summary>
            public short PrismCode
            {
                get
                {
                    return data.prism;
                }
            }

            /// <summary>
            /// 뱃지 코드.
            /// </summary>
            public short BadgeCode
            {
                get
                {
                    return data.badge;
                }
            }

            /// <summary>
            /// 차트 데이터.
            /// </summary>
            public CardBookChartDataWrapper.Data ChartData
            {
                get;
                private set;
            }

            /// <summary>
            /// 아티스트 데이터.
            /// </summary>
            public ArtistDataWrapper.Data ArtistData
            {
                get;
                private set;
            }

            /// <summary>
            /// 테마 데이터.
            /// </summary>
            public ThemeDataWrapper.Data ThemeData
            {
                get;
                private set;
            }

            /// <summary>
            /// 테마 종류 라지 데이터.
            /// </summary>
            public ThemeTypeDataWrapper.Data ThemeTypeLargeData
            {
                get;
                private set;
            }

            /// <summary>
            /// 테마 종류 스몰 데이터.
            /// </summary>
            public ThemeTypeDataWrapper.Data ThemeTypeSmallData
            {
                get;
                private set;
            }

            /// <summary>
            /// 앨범 데이터.
            /// </summary>
            public AlbumDataWrapper.Data AlbumData
            {
                get;
                private set;
            }

            /// <summary>
            /// 프리즘 데이터.
            /// </summary>
            public PrismDataWrapper.Data PrismData
            {
                get;
                private set;
            }

            /// <summary>
            /// 뱃지 데이터.
            /// </summary>
            public BadgeDataWrapper.Data BadgeData
            {
                get;
                private set;
            }

            /// <summary>
            /// 제한
            /// 
            /// 0 : 영구
            /// 1 : 일시
            /// </summary>
            public short Limited
            {
                get
                {
                    return data.limited;
                }
            }

            /// <summary>
            /// 작은 이미지 경로.
            /// </summary>
            public DownloadPath SmallImagePath
            {
                get
                {
                    if (smallImagePath == null)
                    {
                        // Built lazily from the small image name, the card folder, the code as
                        // text and the "_s" suffix, then cached for later reads.
                        smallImagePath = AssetPathControl.ToImagePath(data.cardImageSmall, AssetPathControl.PATH_FOLDER_IMAGE_CARD, Code.ToString(), "_s");
                    }
                    return smallImagePath;
                }
            }

            /// <summary>
            /// 큰 이미지 경로.
            /// </summary>
            public DownloadPath LargeImagePath
            {
                get
                {
                    if (largeImagePath == null)
                    {
                        // Same as the small path, but uses the large image name and the "_l"
                        // suffix.
                        largeImagePath = AssetPathControl.ToImagePath(data.cardImageLarge, AssetPathControl.PATH_FOLDER_IMAGE_CARD, Code.ToString(), "_l");
                    }
                    return largeImagePath;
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

            /*
             * 기능
             */

            /// <summary>
            /// 프리로드.
            /// </summary>
            /// <param name="key">식별 키</param>
            /// <param name="grade">카드 등급</param>
            public void PreloadLarge(string key, CardGrade grade)
            {
                // Queues the large card image and the large variants of the theme type, badge and
                // prism images, all under the same key. Each optional part is skipped when its
                // link is null.
                PreloadControl.AddDownloadPath(key, LargeImagePath);

                // The link is read once into a local. The theme type image is chosen by the grade
                // passed in, so one card can queue different images for different grades.
                ThemeTypeDataWrapper.Data themeTypeLargeData = ThemeTypeLargeData;
                if (themeTypeLargeData != null)
                {
                    PreloadControl.AddDownloadPath(key, themeTypeLargeData.GetImagePath(grade));
                }

                if (BadgeData != null)
                {
                    PreloadControl.AddDownloadPath(key, BadgeData.BadgeImageLargePath);
                }

                if (PrismData != null)
                {
                    PreloadControl.AddDownloadPath(key, PrismData.PrismImageLargePath);
                }
            }

            /// <summary>
            /// 프리로드.
            /// </summary>
            /// <param name="key">식별 키</param>
            /// <param name="grade">카드 등급</param>
            public void PreloadSmall(string key, CardGrade grade)
            {
                // The small counterpart of PreloadLarge. It uses the small theme type link and the
                // small badge and prism images.
                PreloadControl.AddDownloadPath(key, SmallImagePath);

                ThemeTypeDataWrapper.Data themeTypeSmallData = ThemeTypeSmallData;
                if (themeTypeSmallData != null)
                {
                    PreloadControl.AddDownloadPath(key, themeTypeSmallData.GetImagePath(grade));
                }

                if (BadgeData != null)
                {
                    PreloadControl.AddDownloadPath(key, BadgeData.BadgeImageSmallPath);
                }

                if (PrismData != null)
                {
                    PreloadControl.AddDownloadPath(key, PrismData.PrismImageSmallPath);
                }
            }

            /// <summary>
            /// 비교.
            /// </summary>
            /// <param name="other">다른 것</param>
            /// <returns>비교</returns>
            public int CompareTo(Data other)
            {
                // A null other counts as smaller, so it sorts before this card.
                if (other == null)
                {
                    return 1;
                }

                // The short operands are promoted to int, so the difference cannot overflow. Code
                // 3 against 10 gives -7, and 32767 against -32768 gives 65535.
                return Code - other.Code;
            }
        }
    }
}
