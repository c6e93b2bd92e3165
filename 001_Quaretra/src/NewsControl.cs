/*
 * Holds news entries fetched from the server and picks the ones to show. GetNewsData calls
 * SetData, which rebuilds Map keyed by objectID, and UpdateDisplayList splits Map into a Korean
 * list and a list for every other language, each ordered by Index. GetList re-runs that split,
 * keeps the entries whose display term contains the current time for the locale's language, and
 * stores the result in LastGetNewsList. SetData and UpdateDisplayList do nothing unless Open has
 * been called, so Open must come first.
 */
namespace Quaretra
{
    public class NewsControl
    {
        /// <summary>
        /// Set by Open and cleared by Close; SetData and UpdateDisplayList check it before doing
        /// any work.
        /// </summary>
        public static bool IsOpened { get; private set; }
        /// <summary>
        /// 전체 맵
        /// </summary>
        public static System.Collections.Generic.Dictionary<long, NewsControl.Data> Map { get; private set; }
        /// <summary>
        /// 한국어 리스트
        /// </summary>
        public static System.Collections.Generic.List<NewsControl.Data> KoreanNewsList { get; private set; }
        /// <summary>
        /// 영어 리스트
        /// </summary>
        public static System.Collections.Generic.List<NewsControl.Data> EnglishNewsList { get; private set; }


        /// <summary>
        /// Orders by Index ascending: Index values 3, 1 and 2 sort to 1, 2, 3.
        /// </summary>
        static System.Comparison<NewsControl.Data> OrderByDesc =
            delegate (NewsControl.Data l, NewsControl.Data r)
            {
                return l.Index < r.Index ? -1 : l.Index > r.Index ? 1 : 0;
            };


        /// <summary>
        /// 최근 호출된 뉴스 리스트
        /// </summary>
        public static System.Collections.Generic.List<NewsControl.Data> LastGetNewsList { get; private set; }


        /// <summary>
        /// 오픈!
        /// #BT_NEWS
        /// </summary>
        public static void Open()
        {
            // Map survives Close and a later reopen; it is created here only when it does not
            // exist yet, and SetData replaces its contents.
            Close();
            IsOpened = true;
            if (Map == null)
            {
                Map = new System.Collections.Generic.Dictionary<long, NewsControl.Data>();
            }
        }
        /// <summary>
        /// 닫긤
        /// #BT_NEWS
        /// </summary>
        public static void Close()
        {
            if (IsOpened)
            {

                IsOpened = false;
            }
        }

        /// <summary>
        /// 뉴스 리스트 정렬
        /// </summary>
        public static void SetData(System.Collections.Generic.List<Network.Model.Entity.News> list)
        {
            // While closed, the incoming list is ignored and Map keeps its previous contents.
            if (IsOpened == true)
            {
                if (Map == null)
                {
                    Map = new System.Collections.Generic.Dictionary<long, NewsControl.Data>(list.Count);
                }
                else
                {
                    // Clearing drops earlier entries, so news no longer sent by the server
                    // disappears.
                    Map.Clear();
                }

                for (int i = 0; i < list.Count; ++i)
                {
                    NewsControl.Data data = new Data(list[i]);
                    // A repeated objectID makes Dictionary.Add throw, which leaves Map partly
                    // filled and the display lists not rebuilt.
                    Map.Add(list[i].objectID, data);
                }

                UpdateDisplayList();
            }
        }
        /// <summary>
        /// 리스트 재조정
        /// </summary>
        public static void UpdateDisplayList()
        {
            // Both lists are rebuilt from scratch on each call, so every GetList does a full pass
            // over Map and two sorts.
            if (IsOpened == true)
            {
                // 새로운 시간을 얻어오자
                if (KoreanNewsList == null)
                {
                    KoreanNewsList = new System.Collections.Generic.List<NewsControl.Data>();
                }
                if (EnglishNewsList == null)
                {
                    EnglishNewsList = new System.Collections.Generic.List<NewsControl.Data>();
                }
                // 모두 삭제한다.
                KoreanNewsList.Clear();
                EnglishNewsList.Clear();
                System.DateTime now = TimeControl.CurrentTime;

                // 한국어는 따로, 영어는 따로.
                var enumerator = Map.GetEnumerator();
                // Entries in any language other than Korean go to EnglishNewsList.
                while (enumerator.MoveNext())
                {
                    try
                    {
                        NewsControl.Data data = enumerator.Current.Value;
                        if (data.TargetLanguage == Language.Korean)
                        {
                            KoreanNewsList.Add(data);
                        }
                        else
                        {
                            EnglishNewsList.Add(data);
                        }
                    }
                    catch (System.Exception getAccountExcept)
                    {
                        // A failing entry is logged as a warning and skipped, so the remaining
                        // entries are still sorted into the lists.
                        Ext.Debugging.DebugX.LogWarning(getAccountExcept);
                    }
                }

                // Dictionary enumeration order is not defined, so these sorts are what fix the
                // display order.
                KoreanNewsList.Sort(OrderByDesc);
                EnglishNewsList.Sort(OrderByDesc);
            }
        }
        /// <summary>
        /// 뉴스 리스트
        /// </summary>
        public static System.Collections.Generic.List<NewsControl.Data> GetList
        {
            get
            {
                // UpdateDisplayList does nothing while closed, so the lists read below are current
                // only when opened, and they are null before the first Open.
                UpdateDisplayList();

                System.Collections.Generic.List<NewsControl.Data> list = new System.Collections.Generic.List<NewsControl.Data>();

                // 현재 시간 얻어오기
                System.DateTime now = TimeControl.CurrentTime;

                // 언어에 따라 골라서 가져오기
                if (LocaleControl.LanguageBuiltInType == Language.Korean)
                {
                    // Only entries whose DisplayTerm contains the current time are kept, in Index
                    // order.
                    for (int i = 0; i < KoreanNewsList.Count; ++i)
                    {
                        NewsControl.Data data = KoreanNewsList[i];
                        // 시간 비교
                        if (data.IsDisplayed(now) == true)
                        {
                            // 현재 표시가 가능한 뉴스 항목이라면 
                            list.Add(data);
                        }
                    }
                }
                else
                {
                    for (int i = 0; i < EnglishNewsList.Count; ++i)
                    {
                        NewsControl.Data data = EnglishNewsList[i];
                        // 시간 비교
                        if (data.IsDisplayed(now) == true)
                        {
                            // 현재 표시가 가능한 뉴스 항목이라면 
                            list.Add(data);
                        }
                    }
                }

                // 뉴스 데이터 갱신 시점에만 들어오자.
                if (LastGetNewsList == null)
                {
                    LastGetNewsList = new System.Collections.Generic.List<NewsControl.Data>();
                }

                // The returned list is stored as it is, so any later change a caller makes to it
                // also shows in LastGetNewsList.
                LastGetNewsList = list;

                return list;
            }
        }

        /// <summary>
        /// 뉴스 데이터
        /// </summary>
        public static void GetNewsData(System.Action<int> callback)
        {
            // The callback gets OK on success even when SetData ignored the list because the
            // screen was closed.
            Quaretra.Network.Command.PromotionCommand.getNewsData((Network.Client.NetworkHandler handle, System.Collections.Generic.List<Quaretra.Network.Model.Entity.News> list) =>
            {
                switch (handle.code)
                {
                    case ResponseCode.OK:
                        SetData(list);
                        if (callback != null)
                            callback(ResponseCode.OK);
                        break;
                    default:
                        if (callback != null)
                            callback(handle.code);
                        break;
                }
            });
        }

        #region Class
        /// <summary>
        /// 뉴스에 등록될 데이터
        /// </summary>
        public class Data
        {
            /// <summary>
            /// 데이터
            /// </summary>
            private Quaretra.Network.Model.Entity.News data = null;

            /// <summary>
            /// 이미지 주소
            /// </summary>
            private Ext.Unity3D.Cdn.WWWFile.DownloadPath imageUrl = null;

            
            public Data(Quaretra.Network.Model.Entity.News data)
            {
                this.data = data;
            }


            /// <summary>
            /// 인덱스
            /// </summary>
            public long ObjectID
            {
                get { return data.objectID; }
            }


            /// <summary>
            /// 표시해야 할 기간, 페어타임으로 구해서 디스플레이에 쓰자.
            /// </summary>
            public Ext.Term DisplayTerm
            {
                // Rebuilt from the server record on every access, with both extra ToTerm arguments
                // set to 0.
                get { return Ext.TimeExtension.ToTerm(data, 0, 0); }
            }

            public int Index
            {
                get { return data.index; }
            }
            /// <summary>
            /// 표시할 언어
            /// </summary>
            public Language TargetLanguage
            {
                get { return data.targetLanguage; }
            }

            /// <summary>
            /// URI가 있는가.
            /// </summary>
            public bool IsUri
            {
                get
                {
                    if (string.IsNullOrEmpty(data.uri))
                    {
                        return false;
                    }
                    else
                    {
                        return true;
                    }
                }
            }

            /// <summary>
            /// URI 경로
            /// </summary>
            public System.Uri Uri
            {
                get
                {
                    if (string.IsNullOrEmpty(data.uri))
                    {
                        // An empty uri gives a fixed placeholder Uri instead of null, so check
                        // IsUri first; a non-empty but malformed uri makes the System.Uri
                        // constructor throw UriFormatException.
                        return new System.Uri("ss://");
                    }
                    else
                    {
                        return new System.Uri(data.uri);
                    }
                }
            }

            /// <summary>
            /// 이미지 url
            /// </summary>
            public Ext.Unity3D.Cdn.WWWFile.DownloadPath ImageUrlPath
            {
                get
                {
                    // Built once from the image name, the news image folder and the ObjectID, then
                    // cached on this entry.
                    if (imageUrl == null)
                    {
                        imageUrl = AssetPathControl.ToImagePath(data.image, AssetPathControl.PATH_FOLDER_IMAGE_NEWS, ObjectID.ToString());
                    }
                    return imageUrl;
                }
            }

            /// <summary>
            /// 시간 제한이 존재하는가?
            /// 끝나는 시간이 MaxValue라면 시간은 존재하는게 아님.
            /// </summary>
            public bool IsTimeLimit
            {
                // 끝나는 시간이 삽입되어있다면
                get
                {
                    // An EndAt of DateTime.MaxValue means the entry has no end time.
                    if (DisplayTerm.EndAt != System.DateTime.MaxValue)
                    {
                        return true;
                    }
                    return false;
                }
            }

            /// <summary>
            /// 표시 기간 이내 체크
            /// </summary>
            public bool IsDisplayed(System.DateTime now)
            {
                // Each call builds a new term from the record through DisplayTerm.
                return DisplayTerm.Contains(now);
            }


            /// <summary>
            /// 이미지를 서버에서 가져오지 않고 내부 캐쉬에 캐싱되었는가?
            /// </summary>
            public bool IsDonwload
            {
                get
                {
                    // True when the image is built into the app or already exists as a downloaded
                    // file, so it needs no download.
                    return (Ext.Unity3D.Cdn.WWWFile_DownloadPathExternalInterface.IsBuiltIn(ImageUrlPath) || Ext.Unity3D.Cdn.WWWFile.DownloadPathExists(ImageUrlPath));
                }
            }
        }
        #endregion
    }
}
