/*
 * Keeps the notice popups fetched from the server, and the settings that decide whether each popup
 * and the web notice are shown. GetNoticePopupData requests the list, and SetData wraps each
 * Notice in a Data keyed by code. UpdateDisplayList splits the entries into Korean and English
 * lists sorted by Index. GetList rebuilds those lists and returns the entries for the client's
 * built-in language whose term contains the current server time. The "don't show today" choices
 * and close times live in PlayerPrefs, the web notice URL is resolved once and cached, and SetData
 * and UpdateDisplayList do nothing until Open has run.
 */
namespace Quaretra
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Text;
    using static Quaretra.Network.Client;
    using Quaretra.Network.Command;
    using Quaretra.Network.Model.Entity;
    using Ext;
    using Ext.Debugging;
    using Ext.Async;
    using Ext.String;
    using Ext.Unity3D;
    using Ext.Unity3D.Cdn;
    using UnityEngine;
    using Object = UnityEngine.Object;

    public class NoticeControl
    {
        //>> Property
        public static bool IsOpened
        {
            get;
            private set;
        }

        /// <summary>
        /// Both orders sort ascending by Index, so indexes 3, 1, 2 come out as 1, 2, 3, and equal
        /// indexes compare as 0.
        /// </summary>
        private static Comparison<Data> sortKoreanComparison = (l, r) => (l.Index < r.Index) ? -1 : ((l.Index > r.Index) ? 1 : 0);
        private static Comparison<Data> sortEnglishComparison = (l, r) => (l.Index < r.Index) ? -1 : ((l.Index > r.Index) ? 1 : 0);
        public static Dictionary<short, Data> Map
        {
            get;
            private set;
        }

        public static List<Data> KoreanNoticeList
        {
            get;
            private set;
        }
        public static List<Data> EnglishNoticeList
        {
            get;
            private set;
        }
        public static string Webnotice
        {
            get;
            private set;
        }
        public static bool IsOpenWebNoticeState
        {
            get;
            private set;
        }
        /// <summary>
        /// Stored as 1 or 0 under a fixed PlayerPrefs key, and a missing key reads as 0, so the
        /// default is false.
        /// </summary>
        public static bool TodayWebNoticeNotShow
        {
            get
            {
                int notShow = PlayerPrefs.GetInt("awvbnhjuyro");
                return 1 == notShow;
            }
            set
            {
                PlayerPrefs.SetInt("awvbnhjuyro", value ? 1 : 0);
            }
        }

        public static void ReSetScenceHideCount()
        {
            SceneControl.ReSetHideCount();
        }

        public static void SetWebNoticeState(bool isOpen)
        {
            IsOpenWebNoticeState = isOpen;
        }

        /// <summary>
        /// Persisted as a Unix millisecond string. With nothing stored, the getter returns midnight
        /// of today, so a first read counts as closed today; unlike Data.CloseTime, this default is
        /// not written back.
        /// </summary>
        public static DateTime WebNoticeCloseTime
        {
            get
            {
                string closeTimeCheck = PlayerPrefs.GetString("web_notice_close_time");
                if (string.IsNullOrEmpty(closeTimeCheck))
                {
                    closeTimeCheck = DateTime.Now.Date.DateTimeToUnixTimeMsString();
                }
                DateTime closeTime = long.Parse(closeTimeCheck).MsToDateTime();
                return closeTime;
            }
            set
            {
                PlayerPrefs.SetString("web_notice_close_time", value.DateTimeToUnixTimeMsString());
            }
        }

        /// <summary>
        /// False whenever SetWebNoticeState last set false. Otherwise only the day and month of
        /// today and of the stored close time are compared: if they differ, the notice shows again,
        /// and on the same day it shows unless TodayWebNoticeNotShow is set.
        /// </summary>
        public static bool IsWebNoticeAvailable
        {
            get
            {
                if (!IsOpenWebNoticeState)
                {
                    return false;
                }
                DateTime now = DateTime.Now.Date;
                if (now.Day != WebNoticeCloseTime.Day || now.Month != WebNoticeCloseTime.Month)
                {
                    return true;
                }
                return TodayWebNoticeNotShow ? false : true;
            }
        }
            
        /// <summary>
        /// Wraps one server Notice, exposes its fields, and caches the image path and the close
        /// time. The per-notice PlayerPrefs keys include Code, so two Data objects with the same
        /// code share their stored state.
        /// </summary>
        public class Data
        {
            private Notice data;
            /// <summary>
            /// DateNone marks the close time as not yet loaded from PlayerPrefs.
            /// </summary>
            private DateTime closeTime = SystemExtension.DateNone;
            private WWWFile.DownloadPath imageUrl;

            //>> Constructor
            public Data(Notice data)
            {
                this.data = data;
            }

            //>> Property
            public short Code
            {
                get
                {
                    return this.data.code;
                }
            }
            public Term DisplayTerm
            {
                get
                {
                    return this.data.ToTerm();
                }
            }
            public int Index
            {
                get
                {
                    return this.data.index;
                }
            }
            public Language TargetLanguage
            {
                get
                {
                    return this.data.targetLanguage;
                }
            }
            public bool IsUrl
            {
                get
                {
                    if (string.IsNullOrEmpty(this.data.clickUrl))
                    {
                        return false;
                    }
                    return true;
                }
            }
            /// <summary>
            /// A new Uri is built on each read, and the Uri constructor throws when clickUrl is
            /// null, empty or not a valid URI, so IsUrl should be checked first.
            /// </summary>
            public Uri Url
            {
                get
                {
                    return new Uri(this.data.clickUrl);
                }
            }
            public bool IsNoneUrl
            {
                get
                {
                    if (data.clickUrl == "ss://")
                    {
                        return true;
                    }
                    return false;
                }
            }
            /// <summary>
            /// Computed on first read from the notice's image URL, the notice image folder and the
            /// code used as a name, then reused.
            /// </summary>
            public WWWFile.DownloadPath ImageUrlPath
            {
                get
                {
                    if (this.imageUrl == null)
                    {
                        this.imageUrl = AssetPathControl.ToImagePath(this.data.imageUrl, AssetPathControl.PATH_FOLDER_IMAGE_NOTICE, this.Code.ToString());
                    }
                    return this.imageUrl;
                }
            }
            /// <summary>
            /// A term ending at DateTime.MaxValue is treated as having no end.
            /// </summary>
            public bool IsTimeLimit
            {
                get
                {
                    if (this.DisplayTerm.EndAt != DateTime.MaxValue)
                    {
                        return true;
                    }
                    return false;
                }
            }

            public bool IsDisplayed(DateTime now)
            {
                return this.DisplayTerm.Contains(now);
            }

            /// <summary>
            /// True when the image ships with the build or its file already exists locally, so
            /// DownloadNotice is only needed when this is false.
            /// </summary>
            public bool IsDonwload
            {
                get
                {
                    return WWWFile_DownloadPathExternalInterface.IsBuiltIn(this.ImageUrlPath) || WWWFile.DownloadPathExists(this.ImageUrlPath);
                }
            }
            /// <summary>
            /// Per-notice flag in PlayerPrefs, 0 when unset; any non-zero value hides the popup for
            /// the rest of the day in IsShowAvailable.
            /// </summary>
            public int TodayNotShow
            {
                get
                {
                    return PlayerPrefs.GetInt(string.Format("notice_popup_{0}", this.Code), 0);
                }
                set
                {
                    PlayerPrefs.SetInt(string.Format("notice_popup_{0}", this.Code), value);
                }
            }
            /// <summary>
            /// Loaded lazily: the first read fetches the stored Unix millisecond string, or uses
            /// midnight today when none exists, and assigns it through the setter, so the default
            /// is persisted. The setter skips the PlayerPrefs write when the value is unchanged.
            /// </summary>
            public DateTime CloseTime
            {
                get
                {
                    if (this.closeTime == SystemExtension.DateNone)
                    {
                        string closeTimeCheck = PlayerPrefs.GetString(string.Format("notice_popup_close_time_{0}", this.Code));
                        if (string.IsNullOrEmpty(closeTimeCheck))
                        {
                            closeTimeCheck = DateTime.Now.Date.DateTimeToUnixTimeMsString();
                        }
                        this.CloseTime = long.Parse(closeTimeCheck).MsToDateTime();
                    }
                    return this.closeTime;
                }
                set
                {
                    if (this.closeTime == value)
                    {
                        return;
                    }
                    this.closeTime = value;
                    PlayerPrefs.SetString(string.Format("notice_popup_close_time_{0}", this.Code), this.closeTime.DateTimeToUnixTimeMsString());
                }
            }
            /// <summary>
            /// Uses the device clock, not TimeControl.CurrentTime. A close time on a different day
            /// or month makes the popup available again; on the same day it shows only while
            /// TodayNotShow is 0.
            /// </summary>
            public bool IsShowAvailable
            {
                get
                {
                    DateTime now = DateTime.Now;
                    now = now.Date;
                    if (now.Day != CloseTime.Day || now.Month != CloseTime.Month)
                    {
                        return true;
                    }
                    return (TodayNotShow == 0) ? true : false;
                }
            }
        }

        //>> Method
        public static void Open()
        {
            // Close runs first so that reopening starts from a closed state; Map and the lists are
            // kept, so earlier data stays until SetData replaces it.
            Close();
            IsOpened = true;
        }
        public static void Close()
        {
            if (IsOpened)
            {
                IsOpened = false;
            }
        }

        public static void SetData(List<Notice> list)
        {
            if (!IsOpened)
            {
                return;
            }

            // Map is replaced, not merged. Dictionary.Add throws on a duplicate code, so the list
            // must hold each code once; the capacity is set to twice the count.
            Map = new Dictionary<short, Data>(list.Count * 2);
            for (int i = 0; i < list.Count; ++i)
            {
                Data item = new Data(list[i]);
                Map.Add(list[i].code, item);
            }
            UpdateDisplayList();
        }

        /// <summary>
        /// Needs Map to have been filled by SetData. Both lists are cleared and refilled on each
        /// call, every non-Korean notice goes into the English list, and the lists are then sorted
        /// by Index. A notice that throws while being read is logged and left out.
        /// </summary>
        public static void UpdateDisplayList()
        {
            if (!IsOpened)
            {
                return;
            }

            if (null == KoreanNoticeList)
            {
                KoreanNoticeList = new List<Data>();
            }
            if (null == EnglishNoticeList)
            {
                EnglishNoticeList = new List<Data>();
            }
            KoreanNoticeList.Clear();
            EnglishNoticeList.Clear();
            DateTime now = TimeControl.CurrentTime;
            using (var enumerator = Map.GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    try
                    {
                        Data item = enumerator.Current.Value;
                        {
                            if (item.TargetLanguage == Language.Korean)
                            {
                                KoreanNoticeList.Add(item);
                            }
                            else
                            {
                                EnglishNoticeList.Add(item);
                            }
                        }
                    }
                    catch(Exception e)
                    {
                        DebugX.LogWarning(e);
                    }
                }
            }
            KoreanNoticeList.Sort(sortKoreanComparison);
            EnglishNoticeList.Sort(sortEnglishComparison);
        }

        /// <summary>
        /// Rebuilds the language lists on every read and returns a new list. It holds, in Index
        /// order, the entries for the client's built-in language whose display term contains
        /// TimeControl.CurrentTime; notices outside their term are left out. Open and SetData must
        /// have run first.
        /// </summary>
        public static List<Data> GetList
        {
            get
            {
                UpdateDisplayList();

                List<Data> list = new List<Data>();
                DateTime now = TimeControl.CurrentTime;
                if (LocaleControl.LanguageBuiltInType == Language.Korean)
                {
                    for (int i = 0; i < KoreanNoticeList.Count; ++i)
                    {
                        Data data = KoreanNoticeList[i];
                        {
                            if (data.IsDisplayed(now))
                            {
                                list.Add(data);
                            }
                        }
                    }
                }
                else
                {
                    for (int i = 0; i < EnglishNoticeList.Count; ++i)
                    {
                        Data data = EnglishNoticeList[i];
                        {
                            if (data.IsDisplayed(now))
                            {
                                list.Add(data);
                            }
                        }
                    }
                }
                return list;
            }
        }

        /// <summary>
        /// Resolved once and cached in Webnotice; later calls return the cached string even if the
        /// server type changes.
        /// </summary>
        public static string GetWebNoticeURL()
        {
            if (Webnotice == null)
            {
                // A non-empty ForcedServerCode overrides the build's server type.
                int serverCode = (int)VersionControl.ServerType;
                if (!string.IsNullOrEmpty(AssetControl.ForcedServerCode))
                {
                    serverCode = (int)VersionControl.GetServerType(AssetControl.ForcedServerCode);
                }
                StringBuilder sBuilder = new StringBuilder();

                // The config entry read is 304 plus the server code, for example entry 306 for
                // code 2. If its value parses as a number, it is looked up as a URLsControl code
                // and replaced by that entry's Url; when no entry is found, the raw value is kept.
                string webNoticeUrl = ConfigControl.GetSafe(string.Empty, (long)(304 + serverCode));
                long urlCode;
                if (Int64.TryParse(webNoticeUrl, out urlCode))
                {
                    URLsControl.Data data = URLsControl.Find(urlCode);
                    if (data != null)
                    {
                        webNoticeUrl = data.Url;
                    }
                }
                sBuilder.Append(webNoticeUrl.ToURI());
                Webnotice = sBuilder.ToString();
            }

            return Webnotice;
        }

        //>> Network
        public static void GetNoticePopupData(Action<int> callback)
        {
            // Any response code other than 1000 goes to the callback unchanged and leaves the
            // stored notices alone. On 1000, the list goes through SetData and the callback
            // receives NetworkHandler.SucceedCode.
            PromotionCommand.getNoticePopupData((handle, list) =>
                {
                    int result = handle.code;
                    if (result != 1000)
                    {
                        if (callback != null)
                        {
                            callback(handle.code);
                        }
                        return;
                    }

                    SetData(list);
                    if (callback != null)
                    {
                        callback(NetworkHandler.SucceedCode);
                    }
                });
        }

        /// <summary>
        /// Starts the image download as a coroutine task and returns its signal so the caller can
        /// cancel it; the signal also reports cancelled once AssetControl is no longer open.
        /// </summary>
        public static CancellableSignal DownloadNotice(Data data, Action<bool, bool> callback)
        {
            CancellableSignal signal = new CancellableSignal(() =>
            {
                return !AssetControl.IsOpened;
            }, null, 1);

            CoroutineTaskManager.AddTask(OnDownloadNotice(signal, data, callback));
            return signal;
        }

        /// <summary>
        /// The callback gets (false, false) once per frame while the download runs, and (true,
        /// failed) when it ends. On cancellation the coroutine stops without a final callback.
        /// </summary>
        private static IEnumerator OnDownloadNotice(CancellableSignal signal, Data data, Action<bool, bool> callback)
        {
            bool isFailed = false;
            WWWFileWaiting waiter = new WWWFileWaiting();
            // Set from the download's result callback; any unsuccessful result marks the whole
            // download as failed.
            WWWFile.OnResultCallback errCheckerCallback = (WWWFile.Result ret) =>
            {
                if (!ret.Value.IsSucceed)
                {
                    isFailed = true;
                }
            };
            {
                WWWFile.DownloadPath path = data.ImageUrlPath;
                if (path != null)
                {
                    waiter.Add(WWWFile.LoadFrom_File_or_Location(path._UnsafeAccess_Type()
                                        , path._UnsafeAccess_FilePath()
                                        , path._UnsafeAccess_Version()
                                        , path._UnsafeAccess_Locations()
                                        , 50u
                                        , WWWFile.ORDER.VERSION_FIRST
                                        , errCheckerCallback));
                }
            }
            waiter.Start();
            while (!waiter.IsDone)
            {
                // Yielding before the checks gives the download one frame per pass, and
                // cancellation is checked before failure.
                yield return null;
                if (CancellableSignal.IsCanceled(signal))
                {
                    waiter.Cancel();
                    yield break;
                }
                if (isFailed)
                {
                    waiter.Cancel();
                    // Breaking instead of returning lets the final callback report (true, true).
                    break;
                }
                if (null != callback)
                {
                    callback(false, false);
                }
            }

            if (null != callback)
            {
                callback(true, isFailed);
            }
        }
    }
}
