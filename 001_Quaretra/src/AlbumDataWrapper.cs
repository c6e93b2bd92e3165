using System;
using Ext;
using Ext.Unity3D.Cdn;


using System.Collections.Generic;
using Quaretra.Network.Model.Asset;
using Quaretra.Network.Storage;


using Quaretra.Network;

namespace Quaretra
{
    /// <summary>
    /// 서버 첨부 파일 유틸 클래스.
    /// </summary>
    public sealed class AlbumDataWrapper
    {
        /// <summary>
        /// Public static flag. It is never read or set in this class.
        /// </summary>
        public static bool IsExistCard = false;

        /// <summary>
        /// 웹 에셋 데이터가 개방된 상태인지 확인합니다.
        /// </summary>
        public static bool IsOpened { get; private set; }

        /// <summary>
        /// 코드-상품 데이터 사전.
        /// </summary>
        public static Dictionary<short, Data> Map { get; private set; }

        /// <summary>
        /// 표시할 상품 목록.
        /// </summary>
        public static List<Data> DisplayList { get; private set; }
        
        /// <summary>
        /// 데이터를 개방합니다. 
        /// Storage 클래스 초기화 이후 실행 가능합니다.
        /// </summary>
        public static void Open()
        {
            // Closes first so that Open can rebuild from scratch. Map is pre-sized to the storage
            // count.
            Close();

            IsOpened = true;

            Map = new Dictionary<short, Data>(Storage<short, AlbumData>.Count);

            LinkedListNode<KeyValuePair<short, AlbumData>> node = Storage<short, AlbumData>.First;
            while (null != node)
            {
                KeyValuePair<short, AlbumData> item = node.Value;

                node = node.Next;

                Data newData = new Data(item.Value);
                // Duplicate keys throw. Each Data constructor also registers three image paths.
                Map.Add(item.Key, newData);
            }

            // 표시 목록 갱신.
            UpdateDisplayList();
        }
        
        /// <summary>
        /// 데이터를 폐기합니다. 데이터를 개방하기 이전으로 초기화합니다.
        /// </summary>
        public static void Close()
        {
            if(IsOpened)
            {
                IsOpened = false;
                Map = null;
                DisplayList = null;
            }
        }

        /// <summary>
        /// 상품 코드로 해당하는 객체를 가져옵니다.
        /// 범위 밖 값이 비정상적 입니다.
        /// </summary>
        /// <param name="code">상품 코드.</param>
        /// <returns>클라이언트 상품 객체.</returns>
        public static Data GetData(short code)
        {
            // Returns null while closed or for an unknown code.
            Data item = null;
            if (IsOpened && Map.TryGetValue(code, out item))
            {
                return item;
            }
            return null;
        }

        /// <summary>
        /// 상품 표시 목록을 갱신합니다.
        /// 배열후 실제 유효기간 검사 후 표시목록에 반영합니다.
        /// </summary>
        public static void UpdateDisplayList()
        {
            // Only albums whose display term contains the current time are listed, sorted by
            // ascending Index. Items whose check throws are skipped.
            if(IsOpened)
            {
                if (null == DisplayList)
                {
                    DisplayList = new List<Data>();
                }
                DisplayList.Clear();

                DateTime now = TimeControl.CurrentTime;

                Dictionary<short, Data>.Enumerator enumerator = Map.GetEnumerator();
                while (enumerator.MoveNext())
                {
                    try
                    {
                        Data item = enumerator.Current.Value;
                        
                        if(item.IsDisplayed(now) == true)
                        {
                            DisplayList.Add(item);
                        }
                    }
                    catch (Exception)
                    {
                        continue;
                    }
                }

                DisplayList.Sort
                (
                    delegate(Data l, Data r)
                    {
                        if(l.Index < r.Index) { return -1; }
                        if(l.Index > r.Index) { return 1; }
                        return 0;
                    }
                );
            }
        }

        /// <summary>
        /// 서버 에셋 상품 데이터.
        /// </summary>
        public class Data : IComparable<Data>
        {
            /// <summary>
            /// 기본 생성자. 원본 데이터를 통해 생성해야 합니다.
            /// </summary>
            /// <param name="data">원본 데이터.</param>
            public Data(AlbumData data)
            {
                this.data = data;

                // Reading these getters builds and caches the paths, then queues them for
                // download.
                AssetControl.AddDownloadPath(ImageSmallPath);
                AssetControl.AddDownloadPath(ImageLargePath);
                AssetControl.AddDownloadPath(IconPath);
            }

            // 임시 참조
            /// <summary>
            /// 코드.
            /// </summary>
            public short Code { get { return data.code; } }

            /// <summary>
            /// 인덱스 번호.
            /// </summary>
            public int Index { get { return data.index; } }

            /// <summary>
            /// 카테고리명. 로컬라이징에 사용되는 인덱스 값입니다.
            /// </summary>
            public string CategoryName { get { return LocaleControl.GetString(data.categoryName); } }

            /// <summary>
            /// 이름. 로컬라이징에 사용되는 인덱스 값입니다.
            /// </summary>
            public string Name { get { return LocaleControl.GetString(data.localeName); } }

            /// <summary>
            /// 최대 멤버 수.
            /// </summary>
            public short MemberCount { get { return data.equipableSlot; } }

            /// <summary>
            /// 이용추적 정보.
            /// </summary>
            public string AnalyticsData { get { return data.analyticsData; } }

            /// <summary>
            /// 릴리즈 시간.
            /// </summary>
            public DateTime ReleaseTime { get { return data.releaseAt.MsToDateTime(); } }

            /// <summary>
            /// 유효기간.
            /// </summary>
            public Term DisplayTerm { get { return data.ToTerm(5, -5); } }

            /// <summary>
            /// 이미지. 작은 이미지.
            /// </summary>
            public WWWFile.DownloadPath ImageSmallPath
            {
                get 
                {
                    // Built once, then cached. A null path is rebuilt on every call.
                    if (imageSmallPath == null)
                    {                        
                        imageSmallPath = AssetPathControl.ToImagePath(
                                             this.data.imageSmall,
                                             AssetPathControl.PATH_FOLDER_IMAGE_ALBUM,
                                             Code.ToString(), "_s");
                    }
                    return imageSmallPath;
                }
            }

            /// <summary>
            /// 이미지. 큰 이미지.
            /// </summary>
            public WWWFile.DownloadPath ImageLargePath
            {
                get 
                {
                    if (imageLargePath == null)
                    {                        
                        imageLargePath = AssetPathControl.ToImagePath(
                                             this.data.imageLarge, 
                                             AssetPathControl.PATH_FOLDER_IMAGE_ALBUM,
                                             Code.ToString(), "_l");
                    }
                    return imageLargePath;  
                }
            }

            /// <summary>
            /// 아이콘.
            /// </summary>
            public WWWFile.DownloadPath IconPath
            {
                get 
                {
                    if (iconPath == null)
                    {
                        iconPath = AssetPathControl.ToImagePath(
                                             this.data.icon,
                                             AssetPathControl.PATH_FOLDER_IMAGE_ALBUMICON,
                                             Code.ToString(), "_ai");
                    }
                    return iconPath;
                }
            }

            
            public bool IsLeagueWeeklyAlbum()
            {
                return LeagueWeeklyControl.IsLeagueWeeklyPlayedAsAlbumCode(this.data.code);
            }

            private AlbumData data;
            private WWWFile.DownloadPath imageSmallPath;
            private WWWFile.DownloadPath imageLargePath;
            private WWWFile.DownloadPath iconPath;
            
            /// <summary>
            /// 표시되고 있는 상품인지 확인합니다.
            /// </summary>
            /// <param name="now">현재 시간.</param>
            /// <returns>참 또는 거짓.</returns>
            public bool IsDisplayed(DateTime now)
            {                
                return DisplayTerm.Contains(now);
            }
           
            /// <summary>
            /// Orders by code, with null sorting first. The short subtraction cannot overflow an
            /// int. For example, 3 - 10 gives -7.
            /// </summary>
            public int CompareTo(Data other)
            {
                if (null == other) 
                {
                    return 1;
                }

                return this.Code - other.Code;
            }
        }
    }
}
