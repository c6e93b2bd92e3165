/*
 * Runs the asset start-up sequence as one static state machine. Open starts a single coroutine
 * that fetches the asset version and the sheet list, then downloads, decompresses, decrypts and
 * parses each registered data table into shared Storage instances, and then opens the content
 * wrappers and controls. It also downloads the queued resource files, but only when a title return
 * is flagged or a logged-in account is available. Two bars report progress: PrepareProgress covers
 * the table stage, and Progress covers the whole run, with each stage mapping its own 0..1
 * fraction into a sub-range set by SetProgressRange. Each stage checks a shared CancellableSignal
 * after its yields; failed loads and a bad sheet list set State to Except and cancel that signal,
 * which unwinds the whole chain. InstalledAssetVersion is written only after the downloads finish,
 * so an interrupted run fetches the sheet list again on the next start.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using System.IO;
using System.Security.Cryptography;

using UnityEngine;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using Ext;
using Ext.Async;
using Ext.Debugging;
using Ext.String;
using Ext.Unity3D;
using Ext.Unity3D.Cdn;
using static Ext.Unity3D.Cdn.WWWFile;
using Quaretra.Network;
using Quaretra.Network.Cipher;
using Quaretra.Network.Storage;
using Quaretra.Network.Model.Asset;
using System.Text;
using Ext.Collection;

namespace Quaretra
{
    /// <summary>
    /// All members are static, so only one sequence can run at a time. Open and Close reset the
    /// shared fields, while the UI reads the public flags and progress values as the coroutines
    /// change them frame by frame.
    /// </summary>
    public static class AssetControl
    {
        /// <summary>
        /// Asset 다운로드를 처리하기 위한 리스트
        /// </summary>
        private static LinkedList<DownloadPath>                 DownloadPathList;
        /// <summary>
        /// 타이틀 배경에 등장할 이미지들 경로 목록
        /// </summary>
        public static string[]                                  TitleBackgoundUrl;

        /// <summary>
        /// 다운로드 전 용량을 확인하시겠습니까? 확인 리스너 (스페셜 등 옵셔널)
        /// </summary>
        public static    OnViewFileSizeConfirmListener          onViewFileSizeConfirmListener;
        /// <summary>
        /// 다운로드 취소 리스너 (스페셜 등 옵셔널)
        /// </summary>
        public static    DownloadCancelListener                 downloadCancelListener;
        /// <summary>
        /// 다운로드 시작 리스너 (스페셜 등 옵셔널)
        /// </summary>
        public static    ReadyToDownloadListener                readyToDownloadListener;
        /// <summary>
        /// 다운로드 리스너 (스페셜 등 옵셔널)
        /// </summary>
        public static    DownloadListener                       downloadListener;
        /// <summary>
        /// AssetControl 의 작업 Coroutine 핸들 (Open 단계)
        /// </summary>
        private static   Coroutine                              Co_;
        /// <summary>
        /// 준비단계 진행도 (불투명 느낌)
        /// </summary>
        private static   float                                  PrepareProgress_;
        /// <summary>
        /// 전체 진행도 (투명 느낌)
        /// </summary>
        private static   float                                  Progress_;
        /// <summary>
        /// 하위 진행도 범위 (시작)
        /// </summary>
        private static   float                                  ProgressBegin_;
        /// <summary>
        /// 하위 진행도 범위 (끝)
        /// </summary>
        private static   float                                  ProgressEnd_;

        /// <summary>
        /// When non-empty, this replaces VersionControl.ServerCode as the server segment of the
        /// version, sheet-list and table URLs built in OnLoadVersion and OnLoadBundle. A null or
        /// empty value leaves the configured server code in use.
        /// </summary>
        public static    string                                 ForcedServerCode;
        #region Open Storage 내 전역 데이터
        /// <summary>
        /// A table task sets this when its download fails. OnOpenStorage reads it only after every
        /// sheet has been tried, so one bad table does not stop the others from loading. It is
        /// reset at the start of each storage phase and by Close.
        /// </summary>
        private static   bool                                   OpenStorageFailed;
        /// <summary>
        /// Created at the start of OnOpenStorage and set back to null at its end, so the table
        /// tasks may use it only while that phase runs. Only the store-cache download step encrypts
        /// with it, when it writes its filtered cache file.
        /// </summary>
        private static   ICryptoTransform                       OpenStorageEncryptTransform;
        /// <summary>
        /// The decryptor that every table task uses, with the same lifetime as the encryptor above.
        /// A task replaces it with a fresh one after a failed decryption.
        /// </summary>
        private static   ICryptoTransform                       OpenStorageDecryptTransform;
        /// <summary>
        /// Handoff slot between OnOpenStorage and the table iterators. OnOpenStorage fills it
        /// before stepping a table, and the iterator copies its fields on its first step. Tables
        /// run strictly one after another, which keeps this single shared instance consistent.
        /// </summary>
        private static   OnOpenStorageParseDataParam            OnOpenStorage_CurrentParseParam;
        /// <summary>
        /// Every Storage opened by this class is registered under this tag, including the built-in
        /// tables from SetBasicStorage. CloseAssetStorages can therefore dispose all of them with
        /// one DisposeMap call.
        /// </summary>
        public  const    string                                 DisposeTag                              = "Asset";
        #endregion
        #region Prepare 공용데이터
        /// <summary>
        /// OnViewFileSize treats a resource URL as valid when it contains this text or the text
        /// below. GetFileSize passes both texts to ToCheckFileSize when it builds the keys of its
        /// size request.
        /// </summary>
        public static    readonly string                        ToResourceDownloadRuleText1             = "resources/1.0.0";
        public static    readonly string                        ToResourceDownloadRuleText2             = "?v=";
        /// <summary>
        /// OnDownload's result callback fills this with the exception, error, URL and file path of
        /// the most recent failed download. Close does not reset it, so it keeps the last failure
        /// across runs.
        /// </summary>
        public static    string                                 ErrorMessage                            = string.Empty;
        #endregion
        /// <summary>
        /// Statics::Class의 Open 여부
        /// </summary>
        public  static   bool                                   IsOpened { get; private set; }
        /// <summary>
        /// 준비단계 진행도 (불투명 느낌)
        /// </summary>
        public  static   float                                  PrepareProgress                         { get { return PrepareProgress_;                                } }
        /// <summary>
        /// 전체 진행도 (투명 느낌)
        /// </summary>
        public  static   float                                  Progress                                { get { return Progress_;                                       } }
        /// <summary>
        /// 현재 상태
        /// </summary>
        public  static   STATE                                  State                                   { get; set; }
        /// <summary>
        /// 다운로드에 실패하면 다시 시도하도록 제어하는 플래그
        /// </summary>
        public  static   bool                                   IsRequireTryDownload                    { get; private set; }
        /// <summary>
        /// 다운로드 중임을 알리는 플래그
        /// </summary>
        public  static   bool                                   IsDownloading                           { get; private set; }
        /// <summary>
        /// Scene : Title 배경 이미지
        /// </summary>
        public  static   Texture2D                              TitleBackGroundImage                    { get; private set; }
        /// <summary>
        /// 다운로드 용량
        /// </summary>
        public  static   float                                  DownloadFileSize                        { get; private set; }
        #region 작업 용 임시 플래그
        /// <summary>
        /// 리소스 다운로드 완료 여부 flag
        /// </summary>
        public  static   bool                                   IsResourceDownloadComplete              { get; set; }
        /// <summary>
        /// 리소스 다운로드 중 타이틀로 돌아감 ESCAPE flag
        /// </summary>
        public  static   bool                                   IsReturnTitle                           { get; set; }
        #endregion
        /// <summary>
        /// Statics::Class 를 Open 한다. 필요한 데이터를 로딩하고 파싱하여 사용할 준비를 한다.
        /// </summary>
        /// <param name="requireTryDownload">다운로드에 실패하면 다시 시도하도록 제어하는 플래그</param>
        public static void Open(bool requireTryDownload)
        {
            // Close runs first, so a second Open removes the previous coroutine and releases its
            // storages, wrappers and listeners before any new state is set. Listeners assigned
            // before Open are cleared by this call, so callers must set them afterwards.
            Close();

            // Set before the coroutine starts, so a Close during the run knows there is something
            // to clean up.
            IsOpened                        = true;
            // With true, every table or resource that needs a network download waits until
            // TryDownload is called. With false, downloads start at once.
            IsRequireTryDownload            = requireTryDownload;
            IsDownloading                   = false;
            // From here on, network loads made through Location use WWWValidChecker, which accepts
            // every response.
            Location.NetDefaultValidChecker = (Location.ValidChecker)WWWValidChecker;
            // Each run gets a fresh signal that is not stored anywhere. A run therefore ends early
            // only when Close removes the task or when one of its stages cancels the signal on
            // failure.
            Co_                             = CoroutineTaskManager.AddTask(OnOpen(new CancellableSignal()));
        }
        /// <summary>
        /// WWW 다운로드를 실시하는 구간 (임시 URL 접근)
        /// </summary>
        public static void SetBasicStorage(Action<bool> callback = null)
        {
            // Loads the built-in config, locale and popup-locale tables from a fixed address
            // before the main sequence, then shows the title background. The callback receives the
            // success of the data load, not of the image, and it is called once on each branch
            // below.
            string url = VersionControl.BuiltInAddress;
            // When no built-in address is configured, a fixed fallback address is used, so the
            // loader still runs and the callback still reports a result.
            if (string.IsNullOrEmpty(url))
                url = "http://unknown-service-provider.empty-url-exception.com/unknwon/data.json?b=1";

            DownloadPath path           = new DownloadPath(TYPE.SIMPLE, url, AssetPathControl.PATH_FILE_ASSET_BUILT_IN, url.ExtractQueryText(), true);
            WWWFile.LoadFrom_File_or_Location(path.Type(), path.FilePath(), path.Version(), path.Locations(), 16u, ORDER.ASYNC, ret => {
                // On a failed load the tables stay unopened, but the background step and the
                // callback still run.
                if(ret.Value.IsSucceed)
                {
                    string content = null;
                    try
                    {
                        content = ret.Value.Utf8;

                        // The payload is one JSON object holding config, locale and popupLocale
                        // arrays. A missing key or a wrong shape throws before any storage is
                        // opened, and the exception is only logged.
                        JObject json = (JObject)JsonConvert.DeserializeObject(content);
                        GameConfigData[] gameConfigData = json["config"].ToObject<GameConfigData[]>();
                        LocaleData[] localeData         = json["locale"].ToObject<LocaleData[]>();
                        PopupLocaleData[] popupLocaleData = json["popupLocale"].ToObject<PopupLocaleData[]>();

                        // Keyed by code64 and tagged with DisposeTag like the main tables, so
                        // CloseAssetStorages disposes these as well.
                        Storage<long, GameConfigData>.Open(gameConfigData, v => v.code64, DisposeTag);
                        Storage<long, LocaleData>.Open(localeData, v => v.code64, DisposeTag);
                        Storage<long, PopupLocaleData>.Open(popupLocaleData, v => v.code64, DisposeTag);
                        // Reads the allowed languages from the config storage opened just above,
                        // so it must come after that Open. The empty string is the fallback passed
                        // to GetSafe.
                        LocaleControl.Open(
                            ConfigControl.GetSafe(string.Empty, GameConfig.ALLOW_LANGUAGE));
                    }
                    catch(Exception e)
                    {
                        DebugX.LogWarning(e);
                    }
                }

                // Only the first entry is checked for emptiness. The single-empty-entry array that
                // Close leaves behind therefore skips the image step and goes straight to the
                // callback.
                if(TitleBackgoundUrl != null && !string.IsNullOrEmpty(TitleBackgoundUrl[0]))
                {
                    int count = TitleBackgoundUrl.Length;
                    // The texture is kept across calls and Close does not clear it, so later calls
                    // reuse it without loading again.
                    if (TitleBackGroundImage == null)
                    {
                        // Random.Range with integer arguments excludes the upper bound, so the
                        // index falls in 0..count-1. With three URLs the index is 0, 1 or 2, and
                        // the cached file name becomes bg0, bg1 or bg2.
                        int index = UnityEngine.Random.Range(0, count);
                        path = AssetPathControl.ToImagePath(TitleBackgoundUrl[index], AssetPathControl.PATH_FOLDER_IMAGE_TITLE, string.Format("bg{0}", index));
                        WWWFile.LoadFrom_File_or_Location(path.Type(), path.FilePath(), path.Version(), path.Locations(), 16u, ORDER.ASYNC, result => {
                            // When the image load fails, nothing is cached or shown, and the
                            // callback still reports the data load's result.
                            if(result.Value.IsSucceed)
                            {
                                TitleBackGroundImage = result.Value.Texture;
                                BackgroundImage.Instance.SetDownloadImage(TitleBackGroundImage);
                            }

                            // This reads the outer load's result, so the image outcome never
                            // reaches the caller.
                            if (callback != null)
                                callback(ret.Value.IsSucceed);
                        });
                    }
                    else
                    {
                        BackgroundImage.Instance.SetDownloadImage(TitleBackGroundImage);
                        if (callback != null)
                            callback(ret.Value.IsSucceed);
                    }
                }
                else
                {
                    if (callback != null)
                        callback(ret.Value.IsSucceed);
                }
            });
        }
        /// <summary>
        /// Statics::Class 를 Close 한다. 사용한 리소스 및 각종 메모리 자원을 반환한다.
        /// </summary>
        public static void Close()
        {
            // Cleanup runs only when the class is open, but State is reset to None in every case.
            // Calling Close when already closed therefore only clears the state.
            if(IsOpened)
            {
                IsOpened                            = false;

                if(Co_ != null)
                {
                    // Stops OnOpen and the stages it steps by hand. A download phase started
                    // through StartResourceDownload runs as a separate task and is not removed
                    // here.
                    CoroutineTaskManager.RemoveTask(Co_);
                    Co_                             = null;
                }
                // The queue is dropped first, then wrappers and controls are closed, and only then
                // are the storages they were opened from disposed. The listeners are cleared last.
                ClearDownloadPaths();
                CloseAssetContents();
                CloseAssetStorages();
                CloseDelegate();

                Progress_                           = 0f;
                ProgressBegin_                      = 0f;
                ProgressEnd_                        = 0f;
                // Bundle stays null until OnLoadBundle parses a non-empty sheet list again.
                Bundle                              = null;
                OpenStorageFailed                   = false;
                // Resets the title URLs to the single-empty-entry form, which SetBasicStorage
                // treats as having no background.
                TitleBackgoundUrl                   = new string[] { string.Empty };
                DownloadPath.ClearShared();
            }
            State                               = STATE.None;
        }
        /// <summary>
        /// 모든 대리자를 초기화 합니다.
        /// </summary>
        public static void CloseDelegate()
        {
            // The listeners are static, so without this they would outlive a run and fire during
            // the next one.
            onViewFileSizeConfirmListener = null;
            downloadCancelListener        = null;
            readyToDownloadListener       = null;
            downloadListener              = null;
        }
        /// <summary>
        /// Downloader 가 처리할 URL 을 담는다.
        /// </summary>
        /// <param name="path">DownloadPath</param>
        public static void AddDownloadPath(DownloadPath path)
        {
            // Null paths are ignored. The list is created lazily, so it stays null until the first
            // path arrives after a clear.
            if(path == null)
                return;
            if(DownloadPathList == null)
                DownloadPathList                = new LinkedList<DownloadPath>();
            long key;
            // A URL that parses as a long is treated as a key into URLsControl. For "1024", when
            // an entry exists and is flagged IsExist, the path's URL and version are replaced by
            // that entry's. Any other URL, or a key without such an entry, is queued unchanged.
            if(long.TryParse(path._UnsafeAccess_Url(), out key))
            {
                URLsControl.Data lData                      = URLsControl.Find(key);
                if(lData != null && lData.IsExist)                path._UnsafeAccess_SetUrl(lData.Url, lData.Version);
            }
            // Paths are appended at the end, so OnDownload handles them in the order they were
            // added.
            DownloadPathList.AddLast(path);
        }
        /// <summary>
        /// Downloader 가 처리할 URL 들을 원상태로 클렉셔 초기화.
        /// </summary>
        public static void ClearDownloadPaths()
        {
            // The list is set to null, not just emptied, because ResourceDownload and
            // OnViewFileSize read null as "nothing queued".
            if(DownloadPathList != null)
            {
                DownloadPathList.Clear();
                DownloadPathList                = null;
            }
        }
        #region Client 편의 인터페이스
        /// <summary>
        /// 분류. 단일 키를 지정하여 조회
        /// </summary>
        /// <param name="code">코드</param>
        /// <returns>분류. code 가 존재하지 않으면 ItemCategory.None</returns>
        public static ItemCategory GetItemCategory(long code)
        {
            // Looks the code up in the ProvidableItemData storage. A null result from Find is
            // mapped to ItemCategory.None.
            ProvidableItemData data                     = Storage<long, ProvidableItemData>.Find(code);
            return data == null ? ItemCategory.None : data.category;
        }

        /// <summary>
        /// Does the same lookup as GetItemCategory but returns selectedCode, or -1 when no item has
        /// the code.
        /// </summary>
        public static short GetSelectedCode(long code)
        {
            ProvidableItemData data                       = Storage<long, ProvidableItemData>.Find(code);
            return data == null ? (short)(-1) : data.selectedCode;
        }

        /// <summary>
        /// 이름. 단일 키를 지정하여 조회
        /// </summary>
        /// <param name="code">코드</param>
        /// <returns>아이템 이름. code 가 존재하지 않으면 string.Empty</returns>
        public static string GetItemName(long code)
        {
            // Item names live in the locale table at 10000 plus the item code, so item code 25
            // reads locale entry 10025.
            return LocaleControl.GetString(10000 + code);
        }

        /// <summary>
        /// Expands inline commands in a locale string. The pieces between @@ markers alternate
        /// between literal text and commands. Each command is split on ';' into a name and one
        /// argument, and the rsd commands fill in fields of a recommended store entry chosen
        /// earlier in the same string.
        /// </summary>
        public static string GetReplacedLocaleData(long code)
        {
            string data = LocaleControl.GetString(code);

            // Strings without a marker are returned unchanged, skipping the split.
            if(data.Contains("@@") == false)
                return data;

            // String.Split tries the separators in array order at each position. A marker of three
            // @ followed by a newline is therefore removed whole, newline included, before the
            // shorter three-@ and two-@ forms are tried.
            string[] split  = data.Split(new string[] { "@@@\n", "@@@", "@@" }, StringSplitOptions.None);
            // Balanced markers give an odd piece count: "Buy @@rsd;5@@now" splits into "Buy ",
            // "rsd;5" and "now". An even count means a command was left open, and the raw string
            // is returned.
            if ((split.Length & 1) == 0)
                return data;

            StringBuilder sb = new StringBuilder();
            // Holds the store code selected by the last rsd command. It starts at 0 and carries
            // over to every later command in the same string, so an rsd command must come before
            // the commands that read it.
            short         rsd_StoreDataCode                   = 0;
            for (int i = 0; i < split.Length; i++)
            {
                // Even indices hold literal text and odd indices hold commands.
                if ((i & 1) == 0)
                    sb.Append(split[i]);
                else
                {
                    // Because the command is split on ';', an argument can never contain ';'.
                    // Every command reads at most its first argument.
                    string[] command = split[i].Split(';');
                    if (command.Length > 0)
                    {
                        // Command names are compared in lower case, and a name that matches no
                        // case produces no output.
                        switch (command[0].ToLower())
                        {
                            case "rsd":
                                {
                                    // rsd;N only selects store entry N and writes nothing itself.
                                    // An N that does not parse as a short falls back to 0.
                                    if (command.Length >= 2)
                                    {
                                        if (false == Int16.TryParse(command[1], out rsd_StoreDataCode))
                                            rsd_StoreDataCode = 0;
                                    }
                                }
                                break;
                            case "rsd_packageitem":
                                {
                                    if (command.Length >= 2)
                                    {
                                        // The argument is a format string where {0} is the item
                                        // name and {1} the quantity, applied to each package item
                                        // in turn. Items are separated by a line break, with none
                                        // after the last. With "{0} x{1}" and two items, the
                                        // result is "A x10" and "B x2" on separate lines.
                                        List<PackageItem> packageItem = RecommendStoreDataWrapper.GetData(rsd_StoreDataCode).PackageItems;
                                        for (int j = 0; j < packageItem.Count; j++)
                                        {
                                            sb.AppendFormat(command[1],
                                                GetItemName(packageItem[j].Product),
                                                packageItem[j].Quantity);
                                            if (j < packageItem.Count - 1)
                                                sb.AppendLine(string.Empty);
                                        }
                                    }
                                }
                                break;
                            case "rsd_sellendat":
                                {
                                    if (command.Length >= 2)
                                    {
                                        // The thread culture is switched to the locale's culture
                                        // only around the date formatting, so month and day names
                                        // follow the game language. It is then set back to the
                                        // saved culture.
                                        var temp = System.Threading.Thread.CurrentThread.CurrentCulture;
                                        System.Threading.Thread.CurrentThread.CurrentCulture = LocaleControl.CurrentCultureInfo;
                                        DateTime sellEndDate = RecommendStoreDataWrapper.GetData(rsd_StoreDataCode).DisplayTerm.EndAt;
                                        // The stored end time is shifted by the locale's offset in
                                        // minutes from JST before formatting. With an offset of
                                        // -60, an end at 12:00 is shown as 11:00.
                                        sellEndDate = sellEndDate.AddMinutes((double)LocaleControl.TimeDifferenceMinutesFromJST);
                                        // command[1] is a DateTime format string, for example
                                        // "HH:mm".
                                        sb.AppendFormat(sellEndDate.ToString(command[1]));
                                        System.Threading.Thread.CurrentThread.CurrentCulture = temp;
                                    }
                                }
                                break;
                            case "rsd_buycount":
                                {
                                    if (command.Length >= 2)
                                    {
                                        // The argument formats the entry's purchase count as {0}.
                                        short buycount = RecommendStoreDataWrapper.GetData(rsd_StoreDataCode).BuyCount;
                                        sb.AppendFormat(command[1], buycount);
                                    }
                                }
                                break;
                            default:
                                break;
                        }
                    }
                }
            }
            return sb.ToString();

        }
        #endregion
        /// <summary>
        /// Bundle
        /// </summary>
        public static    IDictionary<string, AssetControl.AssetContext>         Bundle              { get; set; }
        /// <summary>
        /// download 함수에 입력할 내용들을 확인하는 콜백
        /// </summary>
        /// <param name="url"></param>
        /// <returns></returns>
        public static bool DownloadUrlChecker(string url)
        {
            if(string.IsNullOrEmpty(url))
                return false;

            int a = url.IndexOf(':');
            if(a == -1)
                return false;

            string scheme = url.Substring(0, a).ToLower();
            return 0 == scheme.IndexOf("http") || 0 == scheme.IndexOf("ftp");
        }

        /// <summary>
        /// WWW 검사
        /// </summary>
        /// <param name="www">www</param>
        /// <returns>검사 결과</returns>
        public static bool WWWValidChecker(WWW www)
        {
            // Accepts every response. Open installs it as Location's default network check.
            return true;
        }
        /// <summary>
        /// 준비단계 진행도 (불투명 느낌)
        /// </summary>
        /// <param name="value">값</param>
        private static void SetPrepareProgress(float value)
        {
            // Clamps the value to 0..1 and stores it. Unlike Progress, this bar can move
            // backwards.
            if(value < 0f)      PrepareProgress_ = 0f;
            else if(value > 1f) PrepareProgress_ = 1f;
            else                PrepareProgress_ = value;
        }
        /// <summary>
        /// 준비단계 진행도 (불투명 느낌)
        /// </summary>
        /// <param name="value">값</param>
        private static void SetSubPrepareProgress(float value)
        {
            // Maps a storage-phase fraction onto the prepare bar above 0.2, the value OnOpen sets
            // just before that phase. A fraction of 0.5 gives 0.7, and any fraction of 0.8 or more
            // is capped at 1.
            float v = 0.2f + value;
            if(v > 1f)          v = 1f;
            PrepareProgress_ = v;
        }
        /// <summary>
        /// Progress Bar 를 제어할 준비 첫 단계
        /// </summary>
        /// <param name="end">하위 진행도 범위 (끝)</param>
        private static void SetProgressRange(float end)
        {
            // Starts a new sub-range at the previous range's end and snaps Progress to it, even if
            // the last sub-step never reached it. After ranges ending at 0.01 and 0.02, a call
            // with 0.03 gives a begin of 0.02, Progress of 0.02 and an end of 0.03.
            ProgressBegin_              = Progress_ = ProgressEnd_;
            ProgressEnd_                = end;
        }
        /// <summary>
        /// Progress Bar 를 제어할 하위 진행도 차감 값
        /// </summary>
        /// <param name="t">하위 진행도 차감 값</param>
        private static void SetSubProgress(float t)
        {
            // Maps t in 0..1 into the current range and only ever raises Progress. With begin
            // 0.02, end 0.03 and t 0.5, v is 0.025. A later call with t 0.3 gives 0.023 and leaves
            // Progress at 0.025.
            float v                     = ProgressBegin_ + (ProgressEnd_ - ProgressBegin_) * Mathf.Clamp01(t);
            if(Progress_ < v)
                Progress_               = v;
        }
        #region 비동기 작업
        /// <summary>
        /// Open 로직
        /// </summary>
        /// <param name="signal">Cancellation Token</param>
        /// <returns>Wait</returns>
        private static IEnumerator OnOpen(CancellableSignal signal)
        {
            // The overall bar gets small fixed ranges for the early phases: 0..0.01 for the
            // version and sheet list, 0.01..0.02 for the tables and 0.02..0.03 for contents. The
            // rest of the bar is left to the resource download.
            SetProgressRange(0.01f);
            SetPrepareProgress(0.1f);
            State                               = STATE.Network;
            // Each stage is stepped by hand instead of being yielded as a nested coroutine, so the
            // signal can be checked after every frame. When a stage cancels the signal, the whole
            // sequence ends at the next check.
            IEnumerator e                       = OnLoadVersion(signal);
            while(e.MoveNext())
            {
                // The first two stages yield null every frame and drop whatever their own steps
                // returned. The later stages pass e.Current through.
                yield return null;
                if(CancellableSignal.IsCanceled(signal))
                    yield break;
            }

            // The sheet list depends on the version fetched just before. The cached list is read
            // only when IsUpdating, which compares that version with the installed one, is false.
            e                                   = OnLoadBundle(signal);
            while(e.MoveNext())
            {
                yield return null;
                if(CancellableSignal.IsCanceled(signal))
                    yield break;
            }

            yield return null;
            if(CancellableSignal.IsCanceled(signal))
                yield break;

            SetProgressRange(0.02f);
            SetPrepareProgress(0.2f);
            State                               = STATE.OpenStorage;
            using(Rijndael rijndael             = Rijndael.Create())
            {

                // OnOpenStorage reads Bundle's count and entries, so it needs the Bundle that
                // OnLoadBundle has just built.
                e                               = OnOpenStorage(signal);
                while(e.MoveNext())
                {
                    yield return e.Current;
                    if(CancellableSignal.IsCanceled(signal))
                        yield break;
                }
                yield return null;
                if(CancellableSignal.IsCanceled(signal))
                    yield break;
            }


            SetProgressRange(0.03f);
            State                               = STATE.OpenContents;
            // The content steps run only after every table has been processed, because they read
            // config values and open wrappers.
            e                                   = OnOpenContents(signal);
            while(e.MoveNext())
            {
                yield return e.Current;
                if(CancellableSignal.IsCanceled(signal))
                    yield break;
            }

            yield return null;
            if (CancellableSignal.IsCanceled(signal))
                yield break;
            // The resource download runs here only when a title return is flagged or a logged-in
            // account is available. Otherwise the sequence ends as Done, and StartResourceDownload
            // can run the download phase later.
            if (IsReturnTitle || (LoginControl.IsAccountExists && LoginControl.IsLoginAvailable))
            {
                e = ResourceDownload(signal);
                while (e.MoveNext())
                {
                    yield return e.Current;
                    if (CancellableSignal.IsCanceled(signal))
                        yield break;
                }
            }
            else
            {
                State = STATE.Done;
            }
        }

        /// <summary>
        /// Runs the download phase on its own coroutine, separate from Co_. With a null signal,
        /// only the phase's own failure paths can stop it, through a signal of its own.
        /// </summary>
        public static void StartResourceDownload(CancellableSignal signal = null)
        {
            CoroutineTaskManager.AddTask(ResourceDownload(signal ?? new CancellableSignal()));
        }

        /// <summary>
        /// Confirms the download size, then drains the queue in batches of 100 paths, giving each
        /// batch an equal part of the remaining overall bar. It then eases the bar to its end,
        /// records the installed asset version and sets Done. A cancel at any check stops it before
        /// these final steps.
        /// </summary>
        private static IEnumerator ResourceDownload(CancellableSignal signal)
        {
            // 다운로드 전에 용량 파악
            IEnumerator e = OnViewFileSize(signal);
            // If the player declines the size notice, OnViewFileSize waits until the signal is
            // cancelled, so this phase does not get past this loop in that case.
            while (e.MoveNext())
            {
                yield return null;
                if (CancellableSignal.IsCanceled(signal))
                    yield break;
            }

            if(DownloadPathList != null)
            {
                // Each batch covers subCount paths and gets an equal share of what is left of the
                // bar. With 250 paths and Progress at 0.03, rate is 0.4, remain is 0.97 and each
                // batch's share is 0.388. The range ends then move to 0.418, then 0.806, and then
                // to 1 for the last batch of 50.
                int count                           = DownloadPathList.Count;
                int subCount                        = 100;
                float rate                          = (float)subCount / count;
                float progress                      = Progress;
                float remain                        = 1f - progress;
                float rateByRemain                  = rate * remain;
                // State becomes Download only when a queue exists; with no queue it stays at the
                // value OnViewFileSize set.
                State                               = STATE.Download;

                // Invoked once per phase, only when paths are queued, and before the first batch
                // starts.
                downloadListener?.Invoke();

                // OnDownload removes every node it visits, so this loop ends once all batches are
                // taken. A remaining queue of one batch or less always gets a range end of 1.
                while(0 < DownloadPathList.Count)
                {
                    if(DownloadPathList.Count <= subCount)
                    {
                        progress                    = 1f;
                    }
                    else
                    {
                        progress                    = Mathf.Clamp01(progress + rateByRemain);
                    }
                    SetProgressRange(progress);
                    e                               = OnDownload(signal, subCount);
                    while(e.MoveNext())
                    {
                        yield return e.Current;
                        if(CancellableSignal.IsCanceled(signal))
                            yield break;
                    }
                }
                ClearDownloadPaths();
            }
            else
            {
                // With nothing queued, the whole remainder becomes one range ending at 1, and the
                // ease-out below fills it.
                SetProgressRange(1f);
            }

            // Eases the bar to the range end over 15 to 30 frames, using fewer frames the further
            // the bar already is. At Progress 0.6 the count is 30 - 15 × 0.6 = 21, and each step
            // adds 1/21 of the range. SetSubProgress ignores values below the current one, so only
            // the later steps move the bar.
            if(ProgressEnd_ > Progress)
            {
                int lastFrameCount                  = (int)Mathf.Lerp(30f, 15f, Progress);
                float dt                            = 1f / lastFrameCount;
                for(int i = 0 ; i < lastFrameCount ; i++)
                {
                    SetSubProgress(dt * i);
                    yield return null;
                    if(CancellableSignal.IsCanceled(signal))
                        yield break;
                }
            }

            // This last full step makes the bar reach the range end even when the easing loop was
            // skipped.
            SetSubProgress(1f);
            yield return null;
            if(CancellableSignal.IsCanceled(signal))
                yield break;
            // The installed version is written only after everything has downloaded. A run
            // interrupted earlier therefore still counts as updating and fetches the sheet list
            // again the next time.
            IsResourceDownloadComplete = true;
            InstalledAssetVersion       = Quaretra.Network.Client.assetVersion;

            State                       = STATE.Done;
            // Clears the OnOpen handle, so a later Close has no task to remove.
            Co_ = null;
        }

        #region 세부 작업 단계
        /// <summary>
        /// Version 정보
        /// </summary>
        private static IEnumerator OnLoadVersion(CancellableSignal signal)
        {
            // Reads the current asset version number as plain text into Client.assetVersion, which
            // IsUpdating compares with the installed version. The wait flag is cleared only on
            // success; on failure, the cancelled signal ends the wait loop instead.
            bool isWait = true;
            string server_code = VersionControl.ServerCode;
            if (!string.IsNullOrEmpty(ForcedServerCode))
            {
                server_code = ForcedServerCode;
            }

            // The t query carries the current UTC time in milliseconds, so each request uses a
            // different URL.
            string url = string.Format("https://assets.example/asset-bucket/{0}/bundle/common.ver?t={1}", server_code, DateTime.UtcNow.DateTimeToUnixTimeMs());
            WWWFile.LoadFrom_Location(TYPE.SIMPLE, Location.CreateNet(url, true, null), 0, ORDER.ASYNC, ret => {
                if(ret.Value.IsSucceed)
                {
                    isWait                      = false;
                    // The response body is parsed as a plain integer.
                    Quaretra.Network.Client.assetVersion      = int.Parse(ret.Value.Utf8);
                }
                else
                {
                    Fabric.Crashlytics.Crashlytics.Log("LoadURL:" + url);
                    Fabric.Crashlytics.Crashlytics.RecordCustomException("AssetControl.cs::OnLoadVersion::LoadFrom_Location", "load failed", UnityEngine.StackTraceUtility.ExtractStackTrace());
                    State                       = STATE.Except;
                    CancellableSignal.Cancel(signal);
                }
            });
            while(isWait)
            {
                yield return null;
                if(CancellableSignal.IsCanceled(signal))
                    yield break;
            }
        }
        /// <summary>
        /// 메타데이터 로딩
        /// </summary>
        private static IEnumerator OnLoadBundle(CancellableSignal signal)
        {
            #region 현재버전
            // Builds Bundle, which maps each sheet name to its table URL and version. The sheet
            // list is read from disk when no update is pending and otherwise downloaded and saved.
            // A failure to get the list, decode it, save it or parse it sets Except and cancels
            // the run.
            string jsonString                   = string.Empty;
            // The cached list is trusted only when the installed version equals the server's.
            // After a version change the list is fetched again even if the file exists.
            if (IsUpdating == false && /*내부 버젼 파일 확인 완료*/
                File.Exists(AssetPathControl.PATH_FILE_ASSET_CONTEXT))
            {
                jsonString = FileControl.ReadAllText(AssetPathControl.PATH_FILE_ASSET_CONTEXT);
            }
            else
            {
                bool isWait2                    = true;
                string server_code = VersionControl.ServerCode;
                if (!string.IsNullOrEmpty(ForcedServerCode))
                {
                    server_code = ForcedServerCode;
                }

                string url                      = string.Format("https://assets.example/asset-bucket/{0}/bundle/common.json.gz", server_code);
                                
                WWWFile.LoadFrom_Location(TYPE.SIMPLE, Location.CreateNet(url, true, null), 0, ORDER.ASYNC, ret =>
                {
                    if(ret.Value.IsSucceed)
                    {
                        isWait2                 = false;
                        string temp             = null;
                        byte[] buff = ret.Value.Bytes;
                        short head = System.BitConverter.ToInt16(buff, 0);
                        // A body starting with the GZip magic bytes 1F 8B (0x8B1F read little-endian)
                        // is decompressed as GZip. Any other body is read as UTF-8 text, so the server
                        // may send either form.
                        if (head == unchecked((short)0x8B1F))
                        {
                            GZipCompressor.Decompress(buff, ref temp);
                        }
                        else
                        {
                            temp = Encoding.UTF8.GetString(buff);
                        }

                        // The decoded text is what gets saved, so the next run reads it back with
                        // ReadAllText and needs no decompression.
                        jsonString = temp;
                        
                        try
                        {
                            // A failed write is fatal: the list and the error are logged, and the
                            // run is cancelled even though the list is already in memory.
                            FileControl.WriteAllText(AssetPathControl.PATH_FILE_ASSET_CONTEXT, jsonString);
                        }
                        catch(Exception e)
                        {
                            Fabric.Crashlytics.Crashlytics.Log(e.Message + "\n---\n" + e.Source);
                            Fabric.Crashlytics.Crashlytics.RecordCustomException("AssetControl.cs::OnLoadBundle::writeJson", "FileControl.WriteAllText failed: a.json", e.StackTrace);
                            DebugX.LogWarning("ASSET_CONTROL_EXCEPT:WRITE_BUNDLE");
                            DebugX.LogWarning(AssetPathControl.PATH_FILE_ASSET_CONTEXT);
                            DebugX.LogWarning(jsonString);
                            DebugX.LogError(e);
                            State       = STATE.Except;
                            CancellableSignal.Cancel(signal);
                        }
                    }
                    else
                    {
                        State                   = STATE.Except;
                        CancellableSignal.Cancel(signal);
                    }
                });
                while(isWait2)
                {
                    yield return null;
                    if(CancellableSignal.IsCanceled(signal))
                        yield break;
                }
            }

            // An empty result, whether from an empty cached file or a download that decoded to
            // nothing, goes to the failure branch below.
            if (string.IsNullOrEmpty(jsonString) == false)
            {
                try
                {
                    // Each element must carry sheet, version and encryptName. The table URL is
                    // built from the server code and encryptName, and the version is kept as an
                    // int for the per-table cache checks.
                    JArray jarr = JsonConvert.DeserializeObject<JArray>(jsonString);
                    // An array with no elements parses without error but leaves Bundle as it was.
                    if (jarr != null && 0 < jarr.Count)
                    {
                        Bundle = new Dictionary<string, AssetContext>();
                        string server_code = VersionControl.ServerCode;
                        if (!string.IsNullOrEmpty(ForcedServerCode))
                        {
                            server_code = ForcedServerCode;
                        }

                        for (int i = 0; i < jarr.Count; ++i)
                        {
                            JToken jsonData = jarr[i];
                            var sheet = jsonData["sheet"].Value<string>();
                            var version = jsonData["version"].Value<int>();
                            var file = string.Format(
                                "https://assets.example/asset-bucket/{0}/asset/{1}.json.gz",
                                server_code, jsonData["encryptName"].Value<string>()
                                );

                            // Dictionary.Add throws on a repeated sheet name, and the catch below
                            // turns that into a failed run.
                            Bundle.Add(sheet, new AssetControl.AssetContext() { file = file, version = version });
                        }
                    }
                }
                catch (Exception e)
                {
                    Fabric.Crashlytics.Crashlytics.Log(e.Message + "\n---\n" + e.Source);
                    Fabric.Crashlytics.Crashlytics.RecordCustomException("AssetControl.cs::OnLoadBundle::checkJson", "string.IsNullOrEmpty is true: a.json",e.StackTrace);
                    // A parse failure zeroes the asset version, so IsUpdating is true on the next
                    // attempt unless the installed version is also 0. In that case the cached list
                    // would be read again.
                    Client.assetVersion             = 0;
                    DebugX.LogWarning("ASSET_CONTROL_EXCEPT:BUNDLE_DESERIALIZE");
                    State                           = STATE.Except;
                    CancellableSignal.Cancel(signal);
                }
            }
            else
            {
                State                           = STATE.Except;
                CancellableSignal.Cancel(signal);
            }
            #endregion
        }
        /// <summary>
        /// Storage 정보를 파싱하는 루틴을 중복사용 할 수 있도록 한 모듈
        /// </summary>
        private static void PutParseData<K, V>(Dictionary<string, OnOpenStorageParseData> parseMap, string typenameFromServer, string filePath, Storage<K,V>.GetKeyCallback getKey) where V : class
        {
            // Registers a table that always loads through the default task. The sheet name is
            // stored in lower case, and Add throws when two registrations share a name in any
            // case. OnOpenStorageDefaultTask is an iterator, so this call only creates it; its
            // body runs when OnOpenStorage first steps it.
            parseMap.Add(typenameFromServer.ToLower(), new OnOpenStorageParseData(filePath, OnOpenStorageDefaultTask<K, V>(), new OnOpenStorageDefaultTaskParam<K, V>(getKey)));
        }
        /// <summary>
        /// Storage 정보를 파싱하는 루틴을 중복사용 할 수 있도록 한 모듈, DiamondStore, RecommandStore
        /// </summary>
        private static void PutParseData<K, V>(Dictionary<string, OnOpenStorageParseData> parseMap, string typenameFromServer, string filePath, Storage<K, V>.GetKeyCallback getKey, IsValidDataFunc<V> validChecker) where V : class
        {
            // Registers a store table that goes through the on-disk cache and the validChecker
            // filter instead of the default task.
            parseMap.Add(typenameFromServer.ToLower(), new OnOpenStorageParseData(filePath, OnOpenStorageFromCacheTask<K, V>(), new OnOpenStorageFromCacheTaskParam<K, V>(getKey, validChecker)));
        }
        /// <summary>
        /// Storage 들을 Open 하도록 지시하는 루틴
        /// </summary>
        /// <param name="signal">Cancellation Token</param>
        /// <returns>Wait</returns>
        private static IEnumerator OnOpenStorage(CancellableSignal signal)
        {
            // Maps each server sheet name to a local file, a key selector and a loader. Sheets in
            // Bundle without an entry here are skipped, and entries whose sheet is absent from
            // Bundle are not opened in this phase.
            Dictionary<string, OnOpenStorageParseData> parseMap = new Dictionary<string, OnOpenStorageParseData>(64);
            // Tables are processed in the order Bundle enumerates them, not in the order they are
            // registered here.
            PutParseData<long, URLs>(parseMap, typeof(URLs).Name, AssetPathControl.PATH_FILE_ASSET_URLS, v => v.code64);
            PutParseData<long, GameConfigData>(parseMap, typeof(GameConfigData).Name, AssetPathControl.PATH_FILE_ASSET_GAME_CONFIG, v => v.code64);
            PutParseData<long, LocaleData>(parseMap, typeof(LocaleData).Name, AssetPathControl.PATH_FILE_ASSET_LOCALE, v => v.code64);
            // Where the server's sheet name differs from the type name, a literal name is
            // registered, as here and for the other literal names below.
            PutParseData<long, PopupLocaleData>(parseMap, "LocalePopupData", AssetPathControl.PATH_FILE_ASSET_POPUP_LOCALE, v => v.code64);
            PutParseData<long, ProvidableItemData>(parseMap, "ProvidableItem", AssetPathControl.PATH_FILE_ASSET_PROVIDABLE_ITEM, v => v.code64);
            PutParseData<short, ExtraResourceData>(parseMap, typeof(ExtraResourceData).Name, AssetPathControl.PATH_FILE_ASSET_EXTRA_RESOURCE, v => v.code);
            PutParseData<short, InputCharRangeData>(parseMap, typeof(InputCharRangeData).Name, AssetPathControl.PATH_FILE_ASSET_INPUT_CHAR_RANGE, v => v.code);
            PutParseData<short, ArtistData>(parseMap, typeof(ArtistData).Name, AssetPathControl.PATH_FILE_ASSET_ARTIST, v => v.code);
            PutParseData<short, ThemeTypeData>(parseMap, typeof(ThemeTypeData).Name, AssetPathControl.PATH_FILE_ASSET_THEME_TYPE, v => v.code);
            PutParseData<short, ThemeData>(parseMap, typeof(ThemeData).Name, AssetPathControl.PATH_FILE_ASSET_THEME, v => v.code);
            PutParseData<short, AlbumData>(parseMap, typeof(AlbumData).Name, AssetPathControl.PATH_FILE_ASSET_ALBUM, v => v.code);
            PutParseData<short, CardBalanceData>(parseMap, typeof(CardBalanceData).Name, AssetPathControl.PATH_FILE_ASSET_CARD_BALANCE, v => v.code);
            PutParseData<short, CardGradeData>(parseMap, typeof(CardGradeData).Name, AssetPathControl.PATH_FILE_ASSET_CARD_GRADE, v => v.code);
            PutParseData<short, CardData>(parseMap, typeof(CardData).Name, AssetPathControl.PATH_FILE_ASSET_CARD, v => v.code);
            PutParseData<short, AttendanceData>(parseMap, typeof(AttendanceData).Name, AssetPathControl.PATH_FILE_ASSET_ATTENDANCE, v => v.code);
            PutParseData<short, AttendanceConsecutiveData>(parseMap, typeof(AttendanceConsecutiveData).Name, AssetPathControl.PATH_FILE_ASSET_ATTENDANCE_CONSECUTIVE, v => v.code);
            PutParseData<short, ComebackAttendanceData>(parseMap, typeof(ComebackAttendanceData).Name, AssetPathControl.PATH_FILE_ASSET_COMEBACK_ATTENDANCE, v => v.code);
            PutParseData<short, MusicData>(parseMap, typeof(MusicData).Name, AssetPathControl.PATH_FILE_ASSET_MUSIC, v => v.code);
            PutParseData<long, AchievementData>(parseMap, typeof(AchievementData).Name, AssetPathControl.PATH_FILE_ASSET_ACHIEVEMENT, v => v.code64);
            PutParseData<short, UserLevelData>(parseMap, typeof(UserLevelData).Name, AssetPathControl.PATH_FILE_ASSET_USER_LEVEL, v => v.code);
            PutParseData<long, ProfileData>(parseMap, typeof(ProfileData).Name, AssetPathControl.PATH_FILE_ASSET_PROFILE, v => v.code64);
            // A store table with a checker goes through the cache task. This one keeps only the
            // entries for the current target device.
            PutParseData<short, DiamondStoreData>(parseMap, typeof(DiamondStoreData).Name, AssetPathControl.PATH_FILE_ASSET_DIAMOND_STORE, v => v.code,
                v => v.targetDevice == VersionControl.TargetDevice);
            PutParseData<short, DiamondStoreEventData>(parseMap, "CashPurchaseEventData", AssetPathControl.PATH_FILE_ASSET_DIAMOND_STORE_EVENT, v => v.code);
            PutParseData<short, RhythmPointStoreData>(parseMap, typeof(RhythmPointStoreData).Name, AssetPathControl.PATH_FILE_ASSET_RHYTHMPOINT_STORE, v => v.code);
            PutParseData<short, HeadphoneStoreData>(parseMap, typeof(HeadphoneStoreData).Name, AssetPathControl.PATH_FILE_ASSET_HEADPHONE_STORE, v => v.code);
            PutParseData<short, CardStoreData>(parseMap, typeof(CardStoreData).Name, AssetPathControl.PATH_FILE_ASSET_CARD_STORE, v => v.code);
            PutParseData<short, CardInvenExpandStoreData>(parseMap, typeof(CardInvenExpandStoreData).Name, AssetPathControl.PATH_FILE_ASSET_CARD_INVEN_EXPAND_STORE, v => v.code);
            // Keeps the entries for this device plus every entry that is not a cash purchase,
            // whatever its device.
            PutParseData<short, RecommendStoreData>(parseMap, typeof(RecommendStoreData).Name, AssetPathControl.PATH_FILE_ASSET_RECOMMEND_STORE, v => v.code,
                v => (v.targetDevice == VersionControl.TargetDevice) || (!v.isPayCash));
            PutParseData<short, RubyStoreData>(parseMap, typeof(RubyStoreData).Name, AssetPathControl.PATH_FILE_ASSET_RUBY_STORE, v => v.code);
            // Registered under the server name PopupStoreData and filtered to the current device.
            PutParseData<short, ConditionStoreData>(parseMap, "PopupStoreData", AssetPathControl.PATH_FILE_ASSET_CONDITION_STORE, v => v.code, v => v.targetDevice == VersionControl.TargetDevice);
            PutParseData<short, NationData>(parseMap, typeof(NationData).Name, AssetPathControl.PATH_FILE_ASSET_NATION, v => v.code);
            PutParseData<short, BackgroundData>(parseMap, typeof(BackgroundData).Name, AssetPathControl.PATH_FILE_ASSET_BACKGROUND, v => v.code);
            PutParseData<short, ScheduleData>(parseMap, typeof(ScheduleData).Name, AssetPathControl.PATH_FILE_ASSET_SCHEDULE, v => v.code);
            PutParseData<short, MissionData>(parseMap, typeof(MissionData).Name, AssetPathControl.PATH_FILE_ASSET_MISSION, v => v.code);
            PutParseData<short, StatisticsData>(parseMap, typeof(StatisticsData).Name, AssetPathControl.PATH_FILE_ASSET_STATISTICS, v => v.code);
            PutParseData<long, MyRoomData>(parseMap, typeof(MyRoomData).Name, AssetPathControl.PATH_FILE_ASSET_MY_ROOM, v => v.code64);
            PutParseData<short, CardBookRewardData>(parseMap, "CardAlbumRewardData", AssetPathControl.PATH_FILE_ASSET_CARD_BOOK_REWARD, v => v.code);
            PutParseData<short, CardBookChartData>(parseMap, "CardAlbumChartData", AssetPathControl.PATH_FILE_ASSET_CARD_BOOK_CHART, v => v.code);
            PutParseData<short, HelpData>(parseMap, typeof(HelpData).Name, AssetPathControl.PATH_FILE_ASSET_HELP, v => v.code);
            PutParseData<short, LeagueWeeklyInfoData>(parseMap, typeof(LeagueWeeklyInfoData).Name, AssetPathControl.PATH_FILE_ASSET_LEAGUE_WEEKLY_INFO, v => v.code);
            PutParseData<short, NpcData>(parseMap, typeof(NpcData).Name, AssetPathControl.PATH_FILE_ASSET_NPC, v => v.code);
            PutParseData<short, LeagueWeeklyRewardData>(parseMap, typeof(LeagueWeeklyRewardData).Name, AssetPathControl.PATH_FILE_ASSET_LEAGUE_WEEKLY_REWARD, v => v.code);
            PutParseData<short, MembershipData>(parseMap, typeof(MembershipData).Name, AssetPathControl.PATH_FILE_ASSET_MEMBER_SHIP, v => v.code);
            PutParseData<long, CollectEventData>(parseMap, typeof(CollectEventData).Name, AssetPathControl.PATH_FILE_ASSET_COLLECT_EVENT, v => v.code64);
            // Filtered to the current device as well.
            PutParseData<short, ComebackUserStoreData>(parseMap, typeof(ComebackUserStoreData).Name, AssetPathControl.PATH_FILE_ASSET_COMEBACK_USER_STORE, v => v.code,
                v => (v.targetDevice == VersionControl.TargetDevice));
            PutParseData<short, BadgeData>(parseMap, typeof(BadgeData).Name, AssetPathControl.PATH_FILE_ASSET_BADGE, v => v.code);
            PutParseData<short, PrismData>(parseMap, typeof(PrismData).Name, AssetPathControl.PATH_FILE_ASSET_PRISM, v => v.code);
            PutParseData<short, MyStoreData>(parseMap, typeof(MyStoreData).Name, AssetPathControl.PATH_FILE_ASSET_MYSTORE, v => v.code);
            PutParseData<short, MyStoreInfoData>(parseMap, typeof(MyStoreInfoData).Name, AssetPathControl.PATH_FILE_ASSET_MYSTORE_INFO, v => v.code);

            // One parameter object and one progress handle are reused for every table. The handle
            // is cleared before each table, so each table's progress starts from 0.
            OnOpenStorageParseDataParam param           = OnOpenStorage_CurrentParseParam                   = new OnOpenStorageParseDataParam();
            param.taskHandle                            = new OnOpenStorageSubTaskHandle();
            // Reset here so that a failure left over from an earlier run cannot fail this one.
            OpenStorageFailed                           = false;
            // Fresh transforms for this phase only: the store-cache download step encrypts with
            // the first, and every task decrypts with the second.
            OpenStorageEncryptTransform                 = CipherSimple.createEncryptor();
            OpenStorageDecryptTransform                 = CipherSimple.createDecryptor();

            IEnumerator e;
            // Each sheet in Bundle gets an equal share of the phase. With 40 sheets, progressDelta
            // is 0.025.
            int count                                   = Bundle.Count;
            float progress                              = 0f;
            float progressDelta                         = 1f / count;

            // Tables load one after another, and each table's iterator runs to the end before the
            // next one starts. This is what keeps the shared parameter object valid.
            foreach(KeyValuePair<string, AssetControl.AssetContext> pair in Bundle)
            {
                AssetControl.AssetContext context       = pair.Value;
                // Registrations are lower-cased, so the server's sheet name is matched in lower
                // case too.
                string typenameFromServer               = pair.Key.ToLower();
                OnOpenStorageParseData parseData;
                // Sheet names from the server are matched against the lower-cased registrations.
                if(parseMap.TryGetValue(typenameFromServer, out parseData))
                {
                    // Each entry is removed once used, so a second sheet whose name differs only
                    // in case finds no entry and is skipped. The stored iterator can only run once
                    // anyway.
                    parseMap.Remove(typenameFromServer);
                    param.signal                        = signal;
                    param.taskHandle.Clear();
                    param.typenameFromServer            = typenameFromServer;
                    param.url                           = context.file;
                    param.filePath                      = parseData.filePath;
                    param.version                       = context.version.ToString();
                    param.paramEx                       = parseData.keepParamEx;
                    // The iterator was created at registration but has not run yet. Its first
                    // MoveNext copies the fields filled in just above.
                    e                                   = parseData.parseFunc;
                    while(e.MoveNext())
                    {
                        // For the k-th matched table of n, at handle progress p, the phase
                        // fraction is (k - 1 + p)/n. The 11th of 40 tables at p 0.5 gives 10.5 ×
                        // 0.025 = 0.2625, which is 0.4625 on the prepare bar.
                        SetSubPrepareProgress(progress + progressDelta * param.taskHandle.Progress);
                        SetSubProgress(progress + progressDelta * param.taskHandle.Progress);
                        yield return e.Current;
                        if(CancellableSignal.IsCanceled(signal))
                            yield break;
                    }
                    // Only matched sheets advance the fraction, so with unmatched sheets it ends
                    // below 1. The SetSubProgress(1f) after the loop closes that gap.
                    progress += progressDelta;
                }
            }

            SetSubProgress(1f);
            yield return null;
            if(CancellableSignal.IsCanceled(signal))
                yield break;

            // The transforms are dropped once every table has been processed.
            OpenStorageEncryptTransform                 = null;
            OpenStorageDecryptTransform                 = null;
            // A failed table download fails the phase only at this point, after all the other
            // tables have been tried.
            if(OpenStorageFailed)
            {
                CancellableSignal.Cancel(signal);
                State                                   = STATE.Except;
            }
        }
        /// <summary>
        /// Storage : 정상 로직
        /// </summary>
        /// <returns></returns>
        private static IEnumerator OnOpenStorageDefaultTask<K,V>() where V : class
        {
            // Loads one table from the parameters OnOpenStorage filled in. It waits at the retry
            // gate when the file must be fetched, loads through URLsControl, then decompresses,
            // decrypts, parses and opens the storage. The handle runs 0..0.5 during the load, then
            // 0.7 after parsing, 0.9 after conversion and 1 at the end. Only a failed load sets
            // OpenStorageFailed.
            OnOpenStorageParseDataParam param           = OnOpenStorage_CurrentParseParam;
                                      CancellableSignal signal = param.signal;
                                      OnOpenStorageSubTaskHandle taskHandle = param.taskHandle;
                                      string typenameFromServer = param.typenameFromServer;
                                      string url            = param.url;
                                      string filePath       = param.filePath;
                                      string version        = param.version;
            OnOpenStorageDefaultTaskParam<K,V> taskParam    = (OnOpenStorageDefaultTaskParam<K,V>)param.paramEx;
            Storage<K,V>.GetKeyCallback getKey              = taskParam.getKey;
            // A file already stored at this version needs no network, so the retry gate is skipped
            // for it.
            if(!WWWFile.FileExists(filePath, version))
            {
                IsDownloading                               = true;
                // Waits while Open's requireTryDownload flag is set; TryDownload clears the flag
                // and releases the wait.
                while(IsRequireTryDownload)
                {
                    yield return null;
                    if(CancellableSignal.IsCanceled(signal))
                        yield break;
                }
            }

            Result r                                        = URLsControl.LoadFrom_File_or_Location(TYPE.SIMPLE, filePath, version, Location.CreateNet(url, version == null), 48u, ORDER.RANDOM, null);
            while(!r.Value.IsDone)
            {
                // The load fills the first half of the handle's range, so 60% loaded shows as 0.3.
                taskHandle.SetProgress(r.Value.Progress * 0.5f);
                yield return null;
                if(CancellableSignal.IsCanceled(signal))
                    yield break;
            }

            if(r.Value.IsSucceed)
            {
                // A successful load that carries no bytes opens nothing and just completes.
                if(r.Value.Bytes != null)
                {
                    string temp                             = null;
                    string decryptedString                  = null;
                    try
                    {
                        temp = null;
                        GZipCompressor.Decompress(r.Value.Bytes, ref temp);
                        decryptedString                     = CipherSimple.decrypt(temp, OpenStorageDecryptTransform);
                    }
                    catch(Exception)
                    {
                    }
                    // On .NET a decryptor that failed keeps the bad table's last block and spoils the next table.
                    if(decryptedString == null)
                        OpenStorageDecryptTransform         = CipherSimple.createDecryptor();

                    // When decompression or decryption fails, the storage is left unopened and the
                    // phase is not marked as failed.
                    if(decryptedString != null)
                    {
                        JArray jarr                             = null;
                        try
                        {
                            jarr                                = JArray.Parse(decryptedString);
                        }
                        catch(Exception e)
                        {
                            Fabric.Crashlytics.Crashlytics.Log(decryptedString);
                            Fabric.Crashlytics.Crashlytics.RecordCustomException("AssetControl.cs::OnOpenStorageDefaultTask::parseJson534", "parse failed", e.StackTrace);

                            // Invalid JSON opens the storage with null instead of leaving it
                            // unset, and the phase is not failed.
                            Storage<K,V>.Open(null, getKey, DisposeTag);
                            taskHandle.Complete();
                            yield break;
                        }
                        // One frame passes after parsing and another after conversion, so the
                        // heavy steps of one table fall in separate frames.
                        taskHandle.SetProgress(0.7f);
                        yield return null;
                        if(CancellableSignal.IsCanceled(signal))
                            yield break;

                        V[] array                               = null;
                        try
                        {
                            array                               = jarr.ToObject<V[]>();
                        }
                        catch(Exception)
                        {
                            Storage<K,V>.Open(null, getKey, DisposeTag);
                            taskHandle.Complete();
                            yield break;
                        }
                        taskHandle.SetProgress(0.9f);
                        yield return null;
                        if(CancellableSignal.IsCanceled(signal))
                            yield break;

                        try
                        {
                            Storage<K,V>.Open(array, getKey, DisposeTag);
                        }
                        catch(Exception)
                        {
                            Storage<K,V>.Open(null, getKey, DisposeTag);
                            taskHandle.Complete();
                            yield break;
                        }
                    }
                }
            }
            else
            {
                // Logs the exception, error, URL and file path, then marks the phase failed. The
                // remaining tables still load.
                Fabric.Crashlytics.Crashlytics.Log("Except:"+r.Value.Except+"\nError:"+r.Value.Error+"\nURL:"+url+"\nFile:"+filePath);
                Fabric.Crashlytics.Crashlytics.RecordCustomException("AssetControl.cs::OnOpenStorageDefaultTask::LoadAsset", "load failed", UnityEngine.StackTraceUtility.ExtractStackTrace());
                OpenStorageFailed                           = true;
            }
            taskHandle.Complete();
        }
        /// <summary>
        /// Storage : DiamondStore, RecommendStore
        /// </summary>
        /// <returns></returns>
        private static IEnumerator OnOpenStorageFromCacheTask<K, V>() where V : class
        {
            // Loads a filtered store table from a per-device cache when the stored version
            // matches. Otherwise OnOpenStorageFromCache_Download fetches, filters, opens and
            // rewrites it. A cache that cannot be read or decrypted falls through to that
            // download, but one that decrypts and then fails to parse or convert opens the storage
            // with null and stops.
            OnOpenStorageParseDataParam param           = OnOpenStorage_CurrentParseParam;
                                      CancellableSignal signal = param.signal;
                                      OnOpenStorageSubTaskHandle taskHandle = param.taskHandle;
                                      string typenameFromServer = param.typenameFromServer;
                                      string url            = param.url;
                                      string filePath       = param.filePath;
                                      string version        = param.version;
            OnOpenStorageFromCacheTaskParam<K, V> taskParam = (OnOpenStorageFromCacheTaskParam<K,V>)param.paramEx;
            Storage<K, V>.GetKeyCallback getKey             = taskParam.getKey;
            IsValidDataFunc<V> validChecker                 = taskParam.validChecker;
            // The cache sits in a subfolder of the store folder named after TargetDevice and keeps
            // the table's own file name. Data filtered for one device is therefore never read back
            // for another device.
            string cachePath                                = string.Format("{0}{1}/{2}",
                AssetPathControl.PATH_FOLDER_ASSET_STORE, VersionControl.TargetDevice,
                System.IO.Path.GetFileName(filePath));
            // The version comes from the version file kept for the table's own path, not for the
            // cache file, and it must equal the server's version text.
            string readedVersion                            = WWWFile.ReadVersion(WWWFile.MakeVersionPath(filePath));
            if(readedVersion != null && readedVersion == version && File.Exists(cachePath))
            {
                string content                              = null;
                try
                {
                    byte[] buff = File.ReadAllBytes(cachePath);
                    short head = System.BitConverter.ToInt16(buff, 0);
                    // Cache files written by the download step are encrypted text without
                    // compression, so they normally take the UTF-8 branch. The GZip branch handles
                    // a compressed file at the same path.
                    if (head == unchecked((short)0x8B1F))
                    {
                        GZipCompressor.Decompress(buff, ref content);
                    }
                    else
                    {
                        content = Encoding.UTF8.GetString(buff);
                    }
                    
                }
                catch(Exception ex)
                {
                    Fabric.Crashlytics.Crashlytics.Log(ex.Message + "\n---\n" + ex.Source);
                    Fabric.Crashlytics.Crashlytics.RecordCustomException("AssetControl.cs::OnOpenStorageFromCacheTask::readCache", "File.ReadAllText failed: a.json", ex.StackTrace);
                }

                // A failed read leaves content null, and control falls through to a fresh
                // download.
                if(content != null)
                {
                    string decryptedString                  = null;
                    try
                    {
                        decryptedString                     = CipherSimple.decrypt(content, OpenStorageDecryptTransform);
                    }
                    catch(Exception)
                    {
                    }

                    if(decryptedString != null)
                    {
                        JArray jarr                         = null;
                        try
                        {
                            jarr                            = JArray.Parse(decryptedString);
                        }
                        catch(Exception)
                        {
                            Storage<K, V>.Open(null, getKey, DisposeTag);
                            taskHandle.Complete();
                            yield break;
                        }
                        // Cached entries were filtered before they were written, so validChecker
                        // is not applied to them again.
                        taskHandle.SetProgress(0.3f);
                        yield return null;
                        if(CancellableSignal.IsCanceled(signal))
                            yield break;

                        V[] array                           = null;
                        try
                        {
                            array                           = jarr.ToObject<V[]>();
                        }
                        catch(Exception)
                        {
                            Storage<K, V>.Open(null, getKey, DisposeTag);
                            taskHandle.Complete();
                            yield break;
                        }
                        taskHandle.SetProgress(0.4f);
                        yield return null;
                        if(CancellableSignal.IsCanceled(signal))
                            yield break;

                        try
                        {
                            Storage<K, V>.Open(array, getKey, DisposeTag);
                        }
                        catch(Exception)
                        {
                            Storage<K, V>.Open(null, getKey, DisposeTag);
                            taskHandle.Complete();
                            yield break;
                        }
                        // A cache hit completes here and never reaches the download step.
                        taskHandle.Complete();
                        yield break;
                    }
                }
            }

            IEnumerator e                                   = OnOpenStorageFromCache_Download<K, V>(signal, taskHandle, cachePath, typenameFromServer, url, filePath, version, getKey, validChecker);
            while(e.MoveNext())
            {
                yield return e.Current;
                if(CancellableSignal.IsCanceled(signal))
                    yield break;
            }
            taskHandle.Complete();
        }
        /// <summary>
        /// Storage : DiamondStore, RecommendStore
        /// </summary>
        /// <param name="signal">Cancellation Token</param>
        /// <param name="taskHandle">작업 핸들</param>
        /// <param name="typenameFromServer">서버 타입 이름</param>
        /// <param name="url">URL</param>
        /// <param name="filePath">체크 파일</param>
        /// <param name="version">체크 버전</param>
        /// <param name="getKey">키 함수</param>
        /// <returns></returns>
        private static IEnumerator OnOpenStorageFromCache_Download<K, V>(CancellableSignal signal, OnOpenStorageSubTaskHandle taskHandle, string cachePath, string typenameFromServer, string url, string filePath, string version, Storage<K, V>.GetKeyCallback getKey, IsValidDataFunc<V> validChecker)where V : class
        {
            // A url that parses as a long is resolved through URLsControl to a real URL and
            // version. Unlike AddDownloadPath, any entry found is used without checking IsExist.
            long key;
            if(long.TryParse(url, out key))
            {
                URLsControl.Data lData                      = URLsControl.Find(key);
                if(lData != null)
                {
                    url                                     = lData.Url;
                    version                                 = lData.Version;
                }
            }

            // Creates the per-device cache folder so that the write at the end finds its
            // directory.
            string cachePathWithoutFileName                 = Path.GetDirectoryName(cachePath);
            if(!Directory.Exists(cachePathWithoutFileName))
                Directory.CreateDirectory(cachePathWithoutFileName);

            // Unlike the default task, this step always waits at the retry gate, even when the
            // table file is already stored at this version.
            IsDownloading                                   = true;
            while(IsRequireTryDownload)
            {
                yield return null;
                if(CancellableSignal.IsCanceled(signal))
                    yield break;
            }

            Result r                                        = WWWFile.LoadFrom_File_or_Location(TYPE.SIMPLE, filePath, version, Location.CreateNet(url, version == null), 48u, ORDER.RANDOM, null);
            while(!r.Value.IsDone)
            {
                // The load fills the first half of the handle's range, as in the default task.
                taskHandle.SetProgress(r.Value.Progress * 0.5f);
                yield return null;
                if(CancellableSignal.IsCanceled(signal))
                    yield break;
            }

            // A failed download here leaves the storage unopened and, as for the other tables,
            // marks the storage phase as failed.
            if(r.Value.IsSucceed == false)
            {
                OpenStorageFailed                           = true;
                taskHandle.Complete();
                yield break;
            }
            string decryptedString                          = null;
            // A decompression or decryption failure completes without opening the storage or
            // failing the phase.
            try
            {
                string temp2                                = null;
                GZipCompressor.Decompress(r.Value.Bytes, ref temp2);
                decryptedString                             = CipherSimple.decrypt(temp2, OpenStorageDecryptTransform);
            }
            catch(Exception)
            {
                taskHandle.Complete();
                yield break;
            }

            JArray jarr                                     = null;
            try
            {
                jarr                                        = JArray.Parse(decryptedString);
            }
            catch(Exception)
            {
                Storage<K, V>.Open(null, getKey, DisposeTag);
                taskHandle.Complete();
                yield break;
            }
            taskHandle.SetProgress(0.7f);
            yield return null;
            if(CancellableSignal.IsCanceled(signal))
                yield break;

            V[] array                                       = null;
            try
            {
                array                                       = jarr.ToObject<V[]>();
            }
            catch(Exception)
            {
                Storage<K, V>.Open(null, getKey, DisposeTag);
                taskHandle.Complete();
                yield break;
            }
            taskHandle.SetProgress(0.75f);
            yield return null;
            if(CancellableSignal.IsCanceled(signal))
                yield break;

            try
            {
                // Keeps only the entries the checker accepts; a checker that throws opens the
                // storage with null. For example, 12 store entries of which 5 are for this device
                // leave an array of 5.
                if(validChecker != null)
                {
                    List<V> validList                       = new List<V>(array.Length);
                    foreach(V data in array)
                    {
                        if(validChecker(data))
                            validList.Add(data);
                    }
                    array                                   = validList.ToArray();
                }
            }
            catch(Exception)
            {
                Storage<K, V>.Open(null, getKey, DisposeTag);
                taskHandle.Complete();
                yield break;
            }

            try
            {
                // The storage gets only the filtered entries.
                Storage<K, V>.Open(array, getKey, DisposeTag);
            }
            catch(Exception)
            {
                Storage<K, V>.Open(null, getKey, DisposeTag);
                taskHandle.Complete();
                yield break;
            }
            taskHandle.SetProgress(0.8f);
            yield return null;
            if(CancellableSignal.IsCanceled(signal))
                yield break;

            // The filtered array, not the raw download, is saved. It is serialized, encrypted with
            // this phase's encryptor and written as text without compression.
            string encryptedString                          = CipherSimple.encrypt(JsonConvert.SerializeObject(array), OpenStorageEncryptTransform);
            File.WriteAllText(cachePath, encryptedString);
            taskHandle.Complete();
        }
        #endregion
        #endregion

        #region 동기 작업
        /// <summary>
        /// Storage 를 Open 한다.
        /// </summary>
        /// <typeparam name="K">jsonText 를 deserialize 한 배열 타입 입력 파라메터 getKey 는 Func<jarrType, typeof(key)> 임</typeparam>
        /// <typeparam name="V">jsonText 를 deserialize 한 배열 타입 입력 파라메터 getKey 는 Func<typeof(value), typeof(key)> 임</typeparam>
        /// <param name="jsonText">jsonText</param>
        /// <param name="getKey">getKey</param>
        /// <param name="filePath">오작동 검출용</param>
        /// <returns></returns>
        public static bool OpenStorage<K, V>(string jsonText, Storage<K, V>.GetKeyCallback getKey, string filePath = null) where V : class
        {
            // Synchronous open for callers that hold JSON text. Any parse, conversion or open
            // error opens the storage with null under the same tag and returns false; true means
            // the converted array was opened.
            try
            {
                JArray jarr                             = JArray.Parse(jsonText);
                V[] array                               = jarr.ToObject<V[]>();

                OpenStorageManually(jsonText, jarr, array, getKey, filePath);

                return true;
            }
            catch(Exception)
            {
                Storage<K, V>.Open(null, getKey, DisposeTag);
                return false;
            }
        }
        /// <summary>
        /// jsonText 이외는 이미 변환되어 지원되는 경우 사용
        /// </summary>
        /// <typeparam name="K">jsonText 를 deserialize 한 배열 타입 입력 파라메터 getKey 는 Func<jarrType, typeof(key)> 임</typeparam>
        /// <typeparam name="V">jsonText 를 deserialize 한 배열 타입 입력 파라메터 getKey 는 Func<typeof(value), typeof(key)> 임</typeparam>
        /// <param name="jsonText">jsonText</param>
        /// <param name="jarr">jsonText 를 JArray.Parse(string) 변경 값</param>
        /// <param name="array">jsonText 가 변환된 V[] 타입이 입력됨</param>
        /// <param name="getKey">getKey</param>
        /// <param name="filePath">오작동 검출용</param>
        public static void OpenStorageManually<K, V>(string jsonText, JArray jarr, V[] array, Storage<K, V>.GetKeyCallback getKey, string filePath = null) where V : class
        {
            // Only the converted array and the key selector reach the storage.
            Storage<K, V>.Open(array, getKey, DisposeTag);
        }
        /// <summary>
        /// 비동기 : Open against raw string
        /// </summary>
        /// <typeparam name="K">jsonText 를 deserialize 한 배열 타입 입력 파라메터 getKey 는 Func<jarrType, typeof(key)> 임</typeparam>
        /// <typeparam name="V">jsonText 를 deserialize 한 배열 타입 입력 파라메터 getKey 는 Func<typeof(value), typeof(key)> 임</typeparam>
        /// <param name="signal">signal</param>
        /// <param name="getKey">Open(jsonString, getKey)</param>
        /// <param name="callback">finish 식별자</param>
        public static void OpenStorageAsync<K, V>(CancellableSignal signal, string jsonText, Storage<K, V>.GetKeyCallback getKey, Action<OPEN_STORAGE_ASYNC_RESULT> callback, string filePath = null) where V : class
        {
            // The task handle is not kept, so cancelling the signal is the only way to stop the
            // work early. A cancelled run never calls the callback.
            CoroutineTaskManager.AddTask(OnOpenStorageAsync(signal, jsonText, getKey, callback, filePath));
        }
        /// <summary>
        /// 비동기 : Open against raw string
        /// </summary>
        /// <typeparam name="K">jsonText 를 deserialize 한 배열 타입 입력 파라메터 getKey 는 Func<jarrType, typeof(key)> 임</typeparam>
        /// <typeparam name="V">jsonText 를 deserialize 한 배열 타입 입력 파라메터 getKey 는 Func<typeof(value), typeof(key)> 임</typeparam>
        /// <param name="signal">signal</param>
        /// <param name="jsonText">jsonText</param>
        /// <param name="getKey">Open(jsonString, getKey)</param>
        /// <param name="callback">finish 식별자</param>
        private static IEnumerator OnOpenStorageAsync<K, V>(CancellableSignal signal, string jsonText, Storage<K, V>.GetKeyCallback getKey, Action<OPEN_STORAGE_ASYNC_RESULT> callback, string filePath = null) where V : class
        {
            // Null or empty text skips parsing: the storage is opened with null and the callback
            // reports Ok. Parse or conversion errors report Except and also open with null. A
            // frame passes after each step, and a cancel found at any check ends the work before
            // the callback.
            if(CancellableSignal.IsCanceled(signal))
                yield break;
            OPEN_STORAGE_ASYNC_RESULT ret           = OPEN_STORAGE_ASYNC_RESULT.Ok;
            JArray jarr                             = null;
            V[] array                               = null;
            if(!string.IsNullOrEmpty(jsonText))
            {
                try
                {
                    jarr                            = JArray.Parse(jsonText);
                }
                catch(Exception)
                {
                    ret                             = OPEN_STORAGE_ASYNC_RESULT.Except;
                }
                yield return null;
                if(CancellableSignal.IsCanceled(signal))
                    yield break;
            }
            if(jarr != null)
            {
                try
                {
                    array                           = jarr.ToObject<V[]>();
                }
                catch(Exception)
                {
                    ret                             = OPEN_STORAGE_ASYNC_RESULT.Except;
                }
                yield return null;
                if(CancellableSignal.IsCanceled(signal))
                    yield break;
            }
            // Opened on the error paths too, so the storage always reflects this call's input
            // unless the run was cancelled first.
            Storage<K, V>.Open(array, getKey, DisposeTag);
            yield return null;
            if(!CancellableSignal.IsCanceled(signal))
            {
                if(callback != null)
                    callback(ret);
            }
        }
        /// <summary>
        /// Storages 를 Close 한다.
        /// </summary>
        public static void CloseAssetStorages()
        {
            // Disposes everything registered under DisposeTag, which covers both the main tables
            // and the built-in ones from SetBasicStorage.
            DisposeMap.DisposeAllByTag(DisposeTag);
        }
        #endregion
        /// <summary>
        /// Contents 를 Open 하도록 지시하는 루틴
        /// </summary>
        /// <returns>Wait</returns>
        private static List<OnOpenContentsCallback> OpenAssetContents(CancellableSignal signal)
        {
            // Builds the content start-up steps as callbacks so that OnOpenContents can run one
            // per frame. The list order is the call order. Each step has its own empty catch, so
            // one failing wrapper does not stop the rest, and every step returns true, so each
            // runs exactly once.
            List<OnOpenContentsCallback> works          = new List<OnOpenContentsCallback>(32);
            // 호출 차례를 보장하기 위해 명시
            works.Add(() =>
            {
                #region ver
                try
                {
                    // An outdated client sets UpdatedClientVersion and cancels the signal. The
                    // config reads below still run in this same callback, and OnOpenContents stops
                    // after this frame.
                    if (VersionControl.IsLessVersion)
                    {
                        State = STATE.UpdatedClientVersion;
                        CancellableSignal.Cancel(signal);
                    }
                }
                catch (Exception) { }
                #endregion
                #region GameConfig
                // Each GetSafe call passes the setting's current value as its first argument, the
                // fallback. A config entry that cannot be found therefore keeps the value already
                // in place.
                NetworkControl.TimeSyncCheckRange                               = ConfigControl.GetSafe(NetworkControl.TimeSyncCheckRange, GameConfig.TIMER_TIME_SYNC);
                SystemControl.RestartDelay                                      = ConfigControl.GetSafe(SystemControl.RestartDelay, GameConfig.TIMER_RESTART);

                LoginControl.NicknameMinLength                                  = ConfigControl.GetSafe(LoginControl.NicknameMinLength, GameConfig.NICKNAME_MINIMUM_LENGTH);
                LoginControl.NicknameMaxLength                                  = ConfigControl.GetSafe(LoginControl.NicknameMaxLength, GameConfig.NICKNAME_MAXIMUM_LENGTH);
                LoginControl.PasswordMinLength                                  = ConfigControl.GetSafe(LoginControl.PasswordMinLength, GameConfig.PASSWORD_MINIMUM_LENGTH);
                LoginControl.PasswordMaxLength                                  = ConfigControl.GetSafe(LoginControl.PasswordMaxLength, GameConfig.PASSWORD_MAXIMUM_LENGTH);

                LoginControl.SequentialLoginPopupSkipTime                       = ConfigControl.GetSafe(LoginControl.SequentialLoginPopupSkipTime, GameConfig.SEQUENTIAL_LOGIN_POPUP_SKIP_TIME);
                LoginControl.SequentialLoginMaxWaitTime                         = ConfigControl.GetSafe(LoginControl.SequentialLoginMaxWaitTime, GameConfig.SEQUENTIAL_LOGIN_MAX_WAIT_TIME);

                UserControl.HeadphoneChargeTermMs                               = ConfigControl.GetSafe(UserControl.HeadphoneChargeTermMs, GameConfig.HEADPHONE_RECHARGE_PERIOD);
                UserControl.NicknameChangeDiamondCost                           = ConfigControl.GetSafe(UserControl.NicknameChangeDiamondCost, GameConfig.NICKNAME_CHANGE_DIAMOND_COST);
                UserControl.ConditionMessageMaxLength                           = ConfigControl.GetSafe(UserControl.ConditionMessageMaxLength, GameConfig.CONDITION_MAXIMUM_LENGTH);
                UserControl.HeadphoneChargeSyncTime                             = ConfigControl.GetSafe(UserControl.HeadphoneChargeSyncTime, GameConfig.HEADPHONE_CHARGE_SYNC_TIME);

                InventoryControl.MaxSellCount                                   = ConfigControl.GetSafe(InventoryControl.MaxSellCount, GameConfig.MAX_SELL_COUNT);
                InventoryControl.MaterialBonus                                  = ConfigControl.GetSafe(InventoryControl.MaterialBonus, GameConfig.CARD_LEVELUP_BONUS_EXP_EQUAL_CARD);
                InventoryControl.LevelupBonusPerfect                            = ConfigControl.GetSafe(InventoryControl.LevelupBonusPerfect, GameConfig.CARD_LEVELUP_BONUS_PERFECT);
                InventoryControl.LevelupBonusSPerfect                           = ConfigControl.GetSafe(InventoryControl.LevelupBonusSPerfect, GameConfig.CARD_LEVELUP_BONUS_SUPER_PERFECT);

                InventoryControl.MaxThemeLevel                                  = ConfigControl.GetSafe(InventoryControl.MaxThemeLevel, GameConfig.MAX_THEME_LEVEL);
                InventoryControl.MaxCardScore                                   = ConfigControl.GetSafe(InventoryControl.MaxCardScore, GameConfig.MAX_CARD_SCORE_VALUE);
                InventoryControl.MaxCardEnergy                 = ConfigControl.GetSafe(InventoryControl.MaxCardEnergy, GameConfig.MAX_CARD_ENERGY_VALUE);
                InventoryControl.AlbumGradeThemeBonusN0                         = ConfigControl.GetSafe(InventoryControl.AlbumGradeThemeBonusN0, GameConfig.ALBUM_GRADE_THEME_BONUS_N0);
                InventoryControl.AlbumGradeThemeBonusN1                         = ConfigControl.GetSafe(InventoryControl.AlbumGradeThemeBonusN1, GameConfig.ALBUM_GRADE_THEME_BONUS_N1);
                InventoryControl.AlbumGradeThemeBonusN2                         = ConfigControl.GetSafe(InventoryControl.AlbumGradeThemeBonusN2, GameConfig.ALBUM_GRADE_THEME_BONUS_N2);
                InventoryControl.AlbumGradeThemeBonusN3                         = ConfigControl.GetSafe(InventoryControl.AlbumGradeThemeBonusN3, GameConfig.ALBUM_GRADE_THEME_BONUS_N3);
                InventoryControl.AlbumGradeThemeBonusC0                         = ConfigControl.GetSafe(InventoryControl.AlbumGradeThemeBonusC0, GameConfig.ALBUM_GRADE_THEME_BONUS_C0);
                InventoryControl.AlbumGradeThemeBonusC1                         = ConfigControl.GetSafe(InventoryControl.AlbumGradeThemeBonusC1, GameConfig.ALBUM_GRADE_THEME_BONUS_C1);
                InventoryControl.AlbumGradeThemeBonusC2                         = ConfigControl.GetSafe(InventoryControl.AlbumGradeThemeBonusC2, GameConfig.ALBUM_GRADE_THEME_BONUS_C2);
                InventoryControl.AlbumGradeThemeBonusC3                         = ConfigControl.GetSafe(InventoryControl.AlbumGradeThemeBonusC3, GameConfig.ALBUM_GRADE_THEME_BONUS_C3);
                InventoryControl.AlbumGradeThemeBonusB0                         = ConfigControl.GetSafe(InventoryControl.AlbumGradeThemeBonusB0, GameConfig.ALBUM_GRADE_THEME_BONUS_B0);
                InventoryControl.AlbumGradeThemeBonusB1                         = ConfigControl.GetSafe(InventoryControl.AlbumGradeThemeBonusB1, GameConfig.ALBUM_GRADE_THEME_BONUS_B1);
                InventoryControl.AlbumGradeThemeBonusB2                         = ConfigControl.GetSafe(InventoryControl.AlbumGradeThemeBonusB2, GameConfig.ALBUM_GRADE_THEME_BONUS_B2);
                InventoryControl.AlbumGradeThemeBonusB3                         = ConfigControl.GetSafe(InventoryControl.AlbumGradeThemeBonusB3, GameConfig.ALBUM_GRADE_THEME_BONUS_B3);
                InventoryControl.AlbumGradeThemeBonusA0                         = ConfigControl.GetSafe(InventoryControl.AlbumGradeThemeBonusA0, GameConfig.ALBUM_GRADE_THEME_BONUS_A0);
                InventoryControl.AlbumGradeThemeBonusA1                         = ConfigControl.GetSafe(InventoryControl.AlbumGradeThemeBonusA1, GameConfig.ALBUM_GRADE_THEME_BONUS_A1);
                InventoryControl.AlbumGradeThemeBonusA2                         = ConfigControl.GetSafe(InventoryControl.AlbumGradeThemeBonusA2, GameConfig.ALBUM_GRADE_THEME_BONUS_A2);
                InventoryControl.AlbumGradeThemeBonusA3                         = ConfigControl.GetSafe(InventoryControl.AlbumGradeThemeBonusA3, GameConfig.ALBUM_GRADE_THEME_BONUS_A3);
                InventoryControl.AlbumGradeThemeBonusS0                         = ConfigControl.GetSafe(InventoryControl.AlbumGradeThemeBonusS0, GameConfig.ALBUM_GRADE_THEME_BONUS_S0);
                InventoryControl.AlbumGradeThemeBonusS1                         = ConfigControl.GetSafe(InventoryControl.AlbumGradeThemeBonusS1, GameConfig.ALBUM_GRADE_THEME_BONUS_S1);
                InventoryControl.AlbumGradeThemeBonusS2                         = ConfigControl.GetSafe(InventoryControl.AlbumGradeThemeBonusS2, GameConfig.ALBUM_GRADE_THEME_BONUS_S2);
                InventoryControl.AlbumGradeThemeBonusS3                         = ConfigControl.GetSafe(InventoryControl.AlbumGradeThemeBonusS3, GameConfig.ALBUM_GRADE_THEME_BONUS_S3);
                InventoryControl.AlbumGradeThemeBonusR0                         = ConfigControl.GetSafe(InventoryControl.AlbumGradeThemeBonusR0, GameConfig.ALBUM_GRADE_THEME_BONUS_R0);
                InventoryControl.AlbumGradeThemeBonusR1                         = ConfigControl.GetSafe(InventoryControl.AlbumGradeThemeBonusR1, GameConfig.ALBUM_GRADE_THEME_BONUS_R1);
                InventoryControl.AlbumGradeThemeBonusR2                         = ConfigControl.GetSafe(InventoryControl.AlbumGradeThemeBonusR2, GameConfig.ALBUM_GRADE_THEME_BONUS_R2);
                InventoryControl.AlbumGradeThemeBonusR3                         = ConfigControl.GetSafe(InventoryControl.AlbumGradeThemeBonusR3, GameConfig.ALBUM_GRADE_THEME_BONUS_R3);

                GameControl.SpecialNoteCountEasy                                = ConfigControl.GetSafe(GameControl.SpecialNoteCountEasy, GameConfig.SPECIAL_NOTE_COUNT_EASY);
                GameControl.SpecialNoteCountNormal                              = ConfigControl.GetSafe(GameControl.SpecialNoteCountNormal, GameConfig.SPECIAL_NOTE_COUNT_NORMAL);
                GameControl.SpecialNoteCountHard                                = ConfigControl.GetSafe(GameControl.SpecialNoteCountHard, GameConfig.SPECIAL_NOTE_COUNT_HARD);

                GameControl.JudgementScoreMiss                                  = ConfigControl.GetSafe(GameControl.JudgementScoreMiss, GameConfig.JUDGEMENT_SCORE_MISS);
                GameControl.JudgementScoreGood                                  = ConfigControl.GetSafe(GameControl.JudgementScoreGood, GameConfig.JUDGEMENT_SCORE_GOOD);
                GameControl.JudgementScorePerfect                               = ConfigControl.GetSafe(GameControl.JudgementScorePerfect, GameConfig.JUDGEMENT_SCORE_PERFECT);
                GameControl.JudgementScoreSuperPerfect                          = ConfigControl.GetSafe(GameControl.JudgementScoreSuperPerfect, GameConfig.JUDGEMENT_SCORE_SPERFECT);
                GameControl.CardBalanceValue                                    = ConfigControl.GetSafe(GameControl.CardBalanceValue, GameConfig.CARD_BALANCE_VALUE);
                GameControl.NoteBalanceValue                                    = ConfigControl.GetSafe(GameControl.NoteBalanceValue, GameConfig.NOTE_BALANCE_VALUE);
                GameControl.DifficultyBonusEasy                                 = ConfigControl.GetSafe(GameControl.DifficultyBonusEasy, GameConfig.DIFFICULT_BONUS_EASY);
                GameControl.DifficultyBonusNormal                               = ConfigControl.GetSafe(GameControl.DifficultyBonusNormal, GameConfig.DIFFICULT_BONUS_NORMAL);
                GameControl.DifficultyBonusHard                                 = ConfigControl.GetSafe(GameControl.DifficultyBonusHard, GameConfig.DIFFICULT_BONUS_HARD);

                GameControl.FeverLevel_1_Score                                  = ConfigControl.GetSafe(GameControl.FeverLevel_1_Score, GameConfig.FEVER_LEVEL_SCORE_1);
                GameControl.FeverLevel_2_Score                                  = ConfigControl.GetSafe(GameControl.FeverLevel_2_Score, GameConfig.FEVER_LEVEL_SCORE_2);
                GameControl.FeverLevel_3_Score                                  = ConfigControl.GetSafe(GameControl.FeverLevel_3_Score, GameConfig.FEVER_LEVEL_SCORE_3);
                GameControl.FeverLevel_4_Score                                  = ConfigControl.GetSafe(GameControl.FeverLevel_4_Score, GameConfig.FEVER_LEVEL_SCORE_4);
                GameControl.FeverLevelEnterCount                                = ConfigControl.GetSafe(GameControl.FeverLevelEnterCount, GameConfig.FEVER_LEVEL_ENTER_COUNT);
                GameControl.FeverLevel_1_Enter                                  = ConfigControl.GetSafe(GameControl.FeverLevel_1_Enter, GameConfig.FEVER_LEVEL_ENTER_1);
                GameControl.FeverLevel_2_Enter                                  = ConfigControl.GetSafe(GameControl.FeverLevel_2_Enter, GameConfig.FEVER_LEVEL_ENTER_2);
                GameControl.FeverLevel_3_Enter                                  = ConfigControl.GetSafe(GameControl.FeverLevel_3_Enter, GameConfig.FEVER_LEVEL_ENTER_3);
                GameControl.FeverLevel_4_Enter                                  = ConfigControl.GetSafe(GameControl.FeverLevel_4_Enter, GameConfig.FEVER_LEVEL_ENTER_4);
                GameControl.FeverLevel_5_Enter                                  = ConfigControl.GetSafe(GameControl.FeverLevel_5_Enter, GameConfig.FEVER_LEVEL_ENTER_5);
                
                GameControl.LifeGaugeMax                                        = ConfigControl.GetSafe(GameControl.LifeGaugeMax, GameConfig.LIFE_GAUGE);
                GameControl.LifeGaugeEasyPenalty                                = ConfigControl.GetSafe(GameControl.LifeGaugeEasyPenalty, GameConfig.LIFE_EASY_PENALTY);
                GameControl.LifeGaugeEasyRecover                                = ConfigControl.GetSafe(GameControl.LifeGaugeEasyRecover, GameConfig.LIFE_EASY_RECOVER);
                GameControl.LifeGaugeEasyCardPenalty                            = ConfigControl.GetSafe(GameControl.LifeGaugeEasyCardPenalty, GameConfig.LIFE_EASY_CARD_PENALTY);
                GameControl.LifeGaugeEasyCardRecover                            = ConfigControl.GetSafe(GameControl.LifeGaugeEasyCardRecover, GameConfig.LIFE_EASY_CARD_RECOVER);
                GameControl.LifeGaugeNormalPenalty                              = ConfigControl.GetSafe(GameControl.LifeGaugeNormalPenalty, GameConfig.LIFE_NORMAL_PENALTY);
                GameControl.LifeGaugeNormalRecover                              = ConfigControl.GetSafe(GameControl.LifeGaugeNormalRecover, GameConfig.LIFE_NORMAL_RECOVER);
                GameControl.LifeGaugeNormalCardPenalty                          = ConfigControl.GetSafe(GameControl.LifeGaugeNormalCardPenalty, GameConfig.LIFE_NORMAL_CARD_PENALTY);
                GameControl.LifeGaugeNormalCardRecover                          = ConfigControl.GetSafe(GameControl.LifeGaugeNormalCardRecover, GameConfig.LIFE_NORMAL_CARD_RECOVER);
                GameControl.LifeGaugeHardPenalty                                = ConfigControl.GetSafe(GameControl.LifeGaugeHardPenalty, GameConfig.LIFE_HARD_PENALTY);
                GameControl.LifeGaugeHardRecover                                = ConfigControl.GetSafe(GameControl.LifeGaugeHardRecover, GameConfig.LIFE_HARD_RECOVER);
                GameControl.LifeGaugeHardCardPenalty                            = ConfigControl.GetSafe(GameControl.LifeGaugeHardCardPenalty, GameConfig.LIFE_HARD_CARD_PENALTY);
                GameControl.LifeGaugeHardCardRecover                            = ConfigControl.GetSafe(GameControl.LifeGaugeHardCardRecover, GameConfig.LIFE_HARD_CARD_RECOVER);
                GameControl.JudgementLifeGood                                   = ConfigControl.GetSafe(GameControl.JudgementLifeGood, GameConfig.LIFE_JUDGEMENT_GOOD);
                GameControl.JudgementLifePerfect                                = ConfigControl.GetSafe(GameControl.JudgementLifePerfect, GameConfig.LIFE_JUDGEMENT_PERFECT);
                GameControl.JudgementLifeSuperPerfect                           = ConfigControl.GetSafe(GameControl.JudgementLifeSuperPerfect, GameConfig.LIFE_JUDGEMENT_SPERFECT);

                MessageControl.RefreshTime                                      = ConfigControl.GetSafe(MessageControl.RefreshTime, GameConfig.MESSAGE_REFRESH_TIME);

                ViewControl.ToastTime                                           = ConfigControl.GetSafe(ViewControl.ToastTime, GameConfig.TOAST_TIME);
                ViewControl.ToastTouchable                                      = ConfigControl.GetSafe(ViewControl.ToastTouchable, GameConfig.TOAST_TOUCHABLE);
                ViewControl.HeadphoneDisplayMaxCount                            = ConfigControl.GetSafe(ViewControl.HeadphoneDisplayMaxCount, GameConfig.HEADPHONE_DISPLAY_MAX_COUNT);
                ViewControl.RhythmPointDisplayMaxCount                          = ConfigControl.GetSafe(ViewControl.RhythmPointDisplayMaxCount, GameConfig.RHYTHM_POINT_DISPLAY_MAX_COUNT);

                ViewControl.DiamondDisplayMaxCount                              = ConfigControl.GetSafe(ViewControl.DiamondDisplayMaxCount, GameConfig.DIAMOND_COUNT_DISPLAY_MAX_COUNT);
                ViewControl.RubyDisplayMaxCount                                 = ConfigControl.GetSafe(ViewControl.RubyDisplayMaxCount, GameConfig.RUBY_DISPLAY_MAX_COUNT);
                ViewControl.MusicTicketDisplayMaxCount                          = ConfigControl.GetSafe(ViewControl.MusicTicketDisplayMaxCount, GameConfig.MUSICTICKET_DISPLAY_MAX_COUNT);
                ViewControl.CollectEventItemDisplayMaxCount                     = ConfigControl.GetSafe(ViewControl.CollectEventItemDisplayMaxCount, GameConfig.COLLECT_EVENT_ITEM_DISPLAY_MAX_COUNT);
                ViewControl.LoadingTipCount                                     = ConfigControl.GetSafe(ViewControl.LoadingTipCount, GameConfig.LOADING_TIP_COUNT);
                ViewControl.LoadingTipTerm                                      = ConfigControl.GetSafe(ViewControl.LoadingTipTerm, GameConfig.LOADING_TIP_TERM);
                ViewControl.NewsRefreshTime                                     = ConfigControl.GetSafe(ViewControl.NewsRefreshTime, GameConfig.NEWS_REFRESH_TIME);
                ViewControl.LeagueWeeklyClassLock4                              = ConfigControl.GetSafe(ViewControl.LeagueWeeklyClassLock4, GameConfig.LEAGUE_WEEKLY_CLASS_LOCK4);
                ViewControl.LeagueWeeklyClassLock5                              = ConfigControl.GetSafe(ViewControl.LeagueWeeklyClassLock5, GameConfig.LEAGUE_WEEKLY_CLASS_LOCK5);
                ViewControl.BackgroundRefreshTime                               = ConfigControl.GetSafe(ViewControl.BackgroundRefreshTime, GameConfig.BACKGROUND_REFRESH_TIME);

                ScheduleControl.InitTime                                        = ConfigControl.GetSafe(ScheduleControl.InitTime, GameConfig.SCHEDULE_INIT_TIME);
                ScheduleControl.OpenDiamondCost                                 = ConfigControl.GetSafe(ScheduleControl.OpenDiamondCost, GameConfig.SCHEDULE_DIAMOND_OPEN_COST);

                LeagueWeeklyControl.RefreshTime                                 = ConfigControl.GetSafe(LeagueWeeklyControl.RefreshTime, GameConfig.LEAGUE_WEEKLY_REQUEST_REFRESH_TIME);

                MyRoomControl.ChatRefreshTime                                   = ConfigControl.GetSafe(MyRoomControl.ChatRefreshTime, GameConfig.CHAT_REFRESH_TIME);

                TutorialHelpControl.LobbyVersion                                = ConfigControl.GetSafe(TutorialHelpControl.LobbyVersion, GameConfig.FORCED_OPEN_FULL_HELP_LOBBY);
                TutorialHelpControl.InvenVersion                                = ConfigControl.GetSafe(TutorialHelpControl.InvenVersion, GameConfig.FORCED_OPEN_FULL_HELP_INVEN);
                #endregion
                return true;
            });

            works.Add(() =>
            {
                #region URLsControl
                try
                {
                    // Opened before the data wrappers; AddDownloadPath looks up numeric URLs in
                    // it.
                    URLsControl.Open();
                }
                catch(Exception)
                {
                }
                #endregion
                return true;
            });
            #region 미러링
            works.Add(() =>
            {
                #region ExtraResourceDataWrapper
                try
                {
                    // Every wrapper step below has the same shape: open it, ignore any exception,
                    // return true.
                    ExtraResourceDataWrapper.Open();
                }
                catch(Exception)
                {
                }
                #endregion
                return true;
            });
            works.Add(() =>
            {
                #region CardBookRewardDataWrapper
                try
                {
                    CardBookRewardDataWrapper.Open();
                }
                catch(Exception)
                {
                }
                #endregion
                return true;
            });
            works.Add(() =>
            {
                #region CardBookChartDataWrapper
                try
                {
                    CardBookChartDataWrapper.Open();
                }
                catch(Exception)
                {
                }
                #endregion
                return true;
            });
            #endregion
            #region 부분
            works.Add(() =>
            {
                #region ArtistDataWrapper
                try
                {
                    ArtistDataWrapper.Open();
                }
                catch(Exception)
                {
                }
                #endregion
                return true;
            });
            works.Add(() =>
            {
                #region ThemeTypeDataWrapper
                try
                {
                    ThemeTypeDataWrapper.Open();
                }
                catch(Exception)
                {
                }
                #endregion
                return true;
            });
            works.Add(() =>
            {
                #region ThemeDataWrapper
                try
                {
                    ThemeDataWrapper.Open();
                }
                catch(Exception)
                {
                }
                #endregion
                return true;
            });
            works.Add(() =>
            {
                #region AlbumDataWrapper
                try
                {
                    AlbumDataWrapper.Open();
                }
                catch(Exception)
                {
                }
                #endregion
                return true;
            });
            works.Add(() =>
            {
                #region CardBalanceDataWrapper
                try
                {
                    CardBalanceDataWrapper.Open();
                }
                catch(Exception)
                {
                }
                #endregion
                return true;
            });
            works.Add(() =>
            {
                #region CardGradeDataWrapper
                try
                {
                    CardGradeDataWrapper.Open();
                }
                catch(Exception)
                {
                }
                #endregion
                return true;
            });
            works.Add(() =>
            {
                #region BadgeDataWrapper
                try
                {
                    BadgeDataWrapper.Open();
                }
                catch (Exception)
                {
                }
                #endregion
                return true;
            });
            works.Add(() =>
            {
                #region PrismDataWrapper
                try
                {
                    PrismDataWrapper.Open();
                }
                catch (Exception)
                {
                }
                #endregion
                return true;
            });
            works.Add(() =>
            {
                #region CardDataWrapper
                try
                {
                    CardDataWrapper.Open();
                }
                catch(Exception)
                {
                }
                #endregion
                return true;
            });
            works.Add(() =>
            {
                #region ProfileDataWrapper
                try
                {
                    ProfileDataWrapper.Open();
                }
                catch (Exception)
                {
                }
                #endregion
                return true;
            });
            works.Add(() =>
            {
                #region NationDataWrapper
                try
                {
                    NationDataWrapper.Open();
                }
                catch(Exception)
                {
                }
                #endregion
                return true;
            });
            works.Add(() =>
            {
                #region AttendanceDataWrapper
                try
                {
                    AttendanceDataWrapper.Open();
                }
                catch(Exception)
                {
                }
                #endregion
                return true;
            });
            works.Add(() =>
            {
                #region AttendanceConsecutiveDataWrapper
                try
                {
                    AttendanceConsecutiveDataWrapper.Open();
                }
                catch(Exception)
                {
                }
                #endregion
                return true;
            });
            works.Add(() =>
            {
                #region ComebackAttendanceDataWrapper
                try
                {
                    ComebackAttendanceDataWrapper.Open();
                }
                catch (Exception)
                {
                }
                #endregion
                return true;
            });
            works.Add(() =>
            {
                #region MusicDataWrapper
                try
                {
                    MusicDataWrapper.Open();
                }
                catch(Exception)
                {
                }
                #endregion
                return true;
            });
            works.Add(() =>
            {
                #region MissionDataWrapper
                try
                {
                    MissionDataWrapper.Open();
                }
                catch(Exception)
                {
                }
                #endregion
                return true;
            });
            works.Add(() =>
            {
                #region AchievementDataWrapper
                try
                {
                    AchievementDataWrapper.Open();
                }
                catch (Exception)
                {
                }
                #endregion
                return true;
            });
            works.Add(() =>
            {
                #region UserLevelDataWrapper
                try
                {
                    UserLevelDataWrapper.Open();
                }
                catch (Exception)
                {
                }
                #endregion
                return true;
            });
            works.Add(() =>
            {
                #region BackgroundDataWrapper
                try
                {
                    BackgroundDataWrapper.Open();
                }
                catch(Exception)
                {
                }
                #endregion
                return true;
            });
            works.Add(() =>
            {
                #region ScheduleDataWrapper
                try
                {
                    ScheduleDataWrapper.Open();
                }
                catch(Exception)
                {
                }
                #endregion
                return true;
            });
            works.Add(() =>
            {
                #region StatisticsDataWrapper
                try
                {
                    StatisticsDataWrapper.Open();
                }
                catch(Exception)
                {
                }
                #endregion
                return true;
            });
            works.Add(() =>
            {
                #region MyRoomDataWrapper
                try
                {
                    MyRoomDataWrapper.Open();
                }
                catch (Exception)
                {
                }
                #endregion
                return true;
            });
            #endregion
            #region Help
            works.Add(() =>
            {
                #region HelpDataWrapper
                try
                {
                    HelpDataWrapper.Open();
                }
                catch(Exception)
                {
                }
                #endregion
                return true;
            });
            #endregion
            works.Add(() =>
            {
                #region LeagueWeeklyInfoDataWrapper
                try
                {
                    LeagueWeeklyInfoDataWrapper.Open();
                }
                catch(Exception)
                {
                }
                #endregion
                return true;
            });
            works.Add(() =>
            {
                #region LeagueWeeklyRewardDataWrapper
                try
                {
                    LeagueWeeklyRewardDataWrapper.Open();
                }
                catch (Exception)
                {
                }
                #endregion
                return true;
            });

            works.Add(() =>
            {
                #region NpcDataWrapper
                try
                {
                    NpcDataWrapper.Open();
                }
                catch (Exception)
                {
                }
                #endregion
                return true;
            });
            works.Add(() =>
            {
                #region MembershipDataWrapper
                try
                {
                    MembershipDataWrapper.Open();
                }
                catch (Exception)
                {
                }
                #endregion
                return true;
            });
            works.Add(() =>
            {
                #region CollectEventDataWrapper
                try
                {
                    CollectEventDataWrapper.Open();
                }
                catch (Exception)
                {
                }
                #endregion
                return true;
            });
            #region 제품
            #region Purchase
            works.Add(() =>
            {
                #region RecommendStoreDataWrapper
                try
                {
                    RecommendStoreDataWrapper.Open();
                }
                catch(Exception)
                {
                }
                #endregion
                return true;
            });
            works.Add(() =>
            {
                #region DiamondStoreEventDataWrapper
                try
                {
                    DiamondStoreEventDataWrapper.Open();
                }
                catch(Exception)
                {
                }
                #endregion
                return true;
            });
            works.Add(() =>
            {
                #region DiamondStoreDataWrapper
                try
                {
                    DiamondStoreDataWrapper.Open();
                }
                catch(Exception)
                {
                }
                #endregion
                return true;
            });
            #endregion
            #region Exchange
            works.Add(() =>
            {
                #region RhythmPointStoreDataWrapper
                try
                {
                    RhythmPointStoreDataWrapper.Open();
                }
                catch(Exception)
                {
                }
                #endregion
                return true;
            });
            works.Add(() =>
            {
                #region HeadphoneStoreDataWrapper
                try
                {
                    HeadphoneStoreDataWrapper.Open();
                }
                catch(Exception)
                {
                }
                #endregion
                return true;
            });
            works.Add(() =>
            {
                #region CardInvenExpandStoreDataWrapper
                try
                {
                    CardInvenExpandStoreDataWrapper.Open();
                }
                catch(Exception)
                {
                }
                #endregion
                return true;
            });
            works.Add(() =>
            {
                #region CardStoreDataWrapper
                try
                {
                    CardStoreDataWrapper.Open();
                }
                catch(Exception)
                {
                }
                #endregion
                return true;
            });
            works.Add(() =>
            {
                #region RubyStoreDataWrapper
                try
                {
                    RubyStoreDataWrapper.Open();
                }
                catch(Exception)
                {
                }
                #endregion
                return true;
            });
            works.Add(() =>
            {
                #region ConditionStoreDataWrapper
                try
                {
                    ConditionStoreDataWrapper.Open();
                }
                catch(Exception)
                {
                }
                #endregion
                return true;
            });
            works.Add(() =>
            {
                #region ComebackUserStoreDataWrapper
                try
                {
                    ComebackUserStoreDataWrapper.Open();
                }
                catch (Exception)
                {
                }
                #endregion
                return true;
            });
            works.Add(() =>
            {
                #region MyStoreDataWrapper
                try
                {
                    MyStoreDataWrapper.Open();
                }
                catch (Exception)
                {
                }
                #endregion
                return true;
            });
            works.Add(() =>
            {
                #region MyStoreInfoDataWrapper
                try
                {
                    MyStoreInfoDataWrapper.Open();
                }
                catch (Exception)
                {
                }
                #endregion
                return true;
            });
            #endregion
            #endregion
            works.Add(() =>
            {
                #region InputControl
                try
                {
                    // The input, result, help and game controls are opened after all the data
                    // wrappers.
                    InputControl.Open();
                }
                catch(Exception)
                {
                }
                #endregion
                return true;
            });
            works.Add(() =>
            {
                #region ResultControl
                try
                {
                    ResultControl.Open();
                }
                catch(Exception)
                {
                }
                #endregion
                return true;
            });
            works.Add(() =>
            {
                #region HelpControl
                try
                {
                    TutorialHelpControl.Open();
                }
                catch (Exception)
                {
                }
                #endregion
                return true;
            });
            works.Add(() =>
            {
                #region HelpControl
                try
                {
                    HelpControl.Open();
                }
                catch (Exception)
                {
                }
                #endregion
                return true;
            });
            works.Add(() =>
            {
                #region GameControl
                try
                {
                    GameControl.Open();
                }
                catch
                (Exception)
                {
                }
                #endregion
                return true;
            });
            return works;

        }
        /// <summary>
        /// Contents 를 Close 한다.
        /// </summary>
        private static void CloseAssetContents()
        {
            #region 
            // Closes the wrappers and controls without catching exceptions, unlike the opening
            // steps. This list also closes LeagueWeeklyControl, NpcControl and SelectMusicControl,
            // which OpenAssetContents does not open.
            ExtraResourceDataWrapper.Close();
            #endregion

            #region 
            ArtistDataWrapper.Close();
            #endregion
            #region 
            ThemeTypeDataWrapper.Close();
            #endregion
            #region 
            ThemeDataWrapper.Close();
            #endregion
            #region 
            AlbumDataWrapper.Close();
            #endregion
            #region 
            CardBalanceDataWrapper.Close();
            #endregion
            #region 
            CardGradeDataWrapper.Close();
            #endregion
            #region 
            CardDataWrapper.Close();
            #endregion
            #region 
            ProfileDataWrapper.Close();
            #endregion
            #region 
            NationDataWrapper.Close();
            #endregion
            #region 
            AttendanceDataWrapper.Close();
            #endregion
            #region 
            AttendanceConsecutiveDataWrapper.Close();
            #endregion
            #region
            ComebackAttendanceDataWrapper.Close();
            #endregion
            #region 
            MusicDataWrapper.Close();
            #endregion
            #region 
            AchievementDataWrapper.Close();
            #endregion
            #region
            UserLevelDataWrapper.Close();
            #endregion
            #region 
            BackgroundDataWrapper.Close();
            #endregion
            #region 
            ScheduleDataWrapper.Close();
            #endregion
            #region 
            MissionDataWrapper.Close();
            #endregion
            #region 
            StatisticsDataWrapper.Close();
            #endregion
            #region 
            MyRoomDataWrapper.Close();
            #endregion
            #region CardAlbum
            CardBookRewardDataWrapper.Close();
            CardBookChartDataWrapper.Close();
            #endregion
            #region Help
            HelpDataWrapper.Close();
            TutorialHelpControl.Close();
            #endregion
            #region League
            LeagueWeeklyControl.Close();
            LeagueWeeklyRewardDataWrapper.Close();
            #endregion
            #region Npc
            NpcControl.Close();
            #endregion
            #region 
            MembershipDataWrapper.Close();
            #endregion
            #region 
            CollectEventDataWrapper.Close();
            #endregion
            #region MyStore
            MyStoreDataWrapper.Close();
            MyStoreInfoDataWrapper.Close();
            #endregion
            #region 제품
            #region Purchase
            RecommendStoreDataWrapper.Close();
            DiamondStoreEventDataWrapper.Close();
            DiamondStoreDataWrapper.Close();
            #endregion
            #region Exchange
            RhythmPointStoreDataWrapper.Close();
            HeadphoneStoreDataWrapper.Close();
            CardStoreDataWrapper.Close();
            CardInvenExpandStoreDataWrapper.Close();
            RubyStoreDataWrapper.Close();
            ConditionStoreDataWrapper.Close();
            ComebackUserStoreDataWrapper.Close();
            #endregion
            #endregion
            #region 
            BadgeDataWrapper.Close();
            #endregion
            #region 
            PrismDataWrapper.Close();
            #endregion
            #region
            SelectMusicControl.Close();
            InputControl.Close();
            #endregion
            #region
            ResultControl.Close();
            HelpControl.Close();
            #endregion
            #region
            GameControl.Close();
            #endregion
        }
        /// <summary>
        /// OnOpenContents
        /// </summary>
        /// <param name="signal">Cancellation Token</param>
        /// <returns>Enumerator</returns>
        private static IEnumerator OnOpenContents(CancellableSignal signal)
        {
            // Runs one callback per frame and maps the completed count into the current progress
            // range. With 50 callbacks, each one adds 1/50 of the 0.02..0.03 range.
            List<OnOpenContentsCallback> works          = OpenAssetContents(signal);

            for(int i = 0, numOfWorks = works.Count ; i < numOfWorks ; )
            {
                // i advances only when a callback returns true, so a false result repeats the same
                // step on the next frame.
                if(works[i]())
                    i++;
                SetSubProgress((float)i / numOfWorks);
                yield return null;
                // The signal is checked after every step, so the version check in the first step
                // ends the loop right after it runs.
                if(CancellableSignal.IsCanceled(signal))
                    yield break;
            }
        }

        /// <summary>
        /// Asset 다운로드를 처리하기 위한 리스트 중 파일이 없는 항목의 다운로드 용량을 확인한다.
        /// </summary>
        /// <param name="signal">Cancellation Token</param>
        /// <returns>Enumerator</returns>
        private static IEnumerator OnViewFileSize( CancellableSignal signal )
        {
            // Gathers the queued paths whose files are not stored at their version, checks their
            // URLs, totals their size and shows the size notice. The player's answer sets State.
            // With no queue, it ends at once.
            if(DownloadPathList == null)
                yield break;

            int listCount                               = DownloadPathList.Count;
            LinkedListNode<DownloadPath> node           = DownloadPathList.First;
            DownloadPath nodeValue                      = null;
            List<DownloadPath> checkList                = new List<DownloadPath>();

            // Walks exactly the count taken before the loop, following the Next links from the
            // first node.
            for ( int i = 0; i < listCount; ++i )
            {
                nodeValue                               = node.Value;
                if ( !Ext.Unity3D.Cdn.WWWFile.FileExists( nodeValue.FilePath(), nodeValue.Version() ) )
                    checkList.Add( nodeValue );
                node                                    = node.Next;
            }

            if (checkList.Count > 0)
            {
                bool isError = false;
                for (int i = 0; i < checkList.Count; ++i)
                {
                    // URLs that contain this fixed address are exempt from the rule check.
                    if (checkList[i].Url().Contains("http://unknown-service-provider.empty-url-exception.com/unknwon/data.i.bytes"))
                        continue;

                    // A URL fails only when it contains neither rule marker. A single failure is
                    // enough to stop with an error popup whose button quits the app.
                    if (!checkList[i].Url().Contains(ToResourceDownloadRuleText1) &&
                        !checkList[i].Url().Contains(ToResourceDownloadRuleText2))
                    {
                        DebugX.LogError("에셋 내 잘못된 다운로드 경로가 있습니다 : {0}", checkList[i].Url());
                        isError = true;
                    }
                }

                if(isError == true)
                {
                    var param                               = new MessagePopup.Param();
                    param.title                             = LocaleControl.GetString(6121, LocaleType.Title);
                    param.message                           = LocaleControl.GetString(6121, LocaleType.Message);
                    param.btnOkText                         = LocaleControl.GetString(6121, LocaleType.Button);
                    param.foremost                          = true;
                    LoadingIndicator.Complete();
                    Popup.Open("Popup_Exception_1Btn", param, (popup, btn) =>
                    {
                        UnityExtension.Quit();
                    });
                    yield break;
                }

                bool isRecivedResponse          = false;
                bool isFailed                   = false;
                float fileSize                  = 0f;

                // The size comes straight back from URLsControl, and both flags are set right
                // after the call.
                fileSize = URLsControl.GetFileSize(checkList);
                isRecivedResponse = true;
                isFailed = false;

                while ( !isRecivedResponse )
                {
                    yield return null;
                    if ( CancellableSignal.IsCanceled( signal ) )
                        yield break;
                }

                if ( !isFailed )
                {
                    bool IsConfirm              = false;
                    DownloadFileSize            = 0f;
                    // A size of 0 or less falls back to the BASE_RESOURCE_FILE_SIZE config value,
                    // with 75 as its default. Otherwise bytes are converted to megabytes, so
                    // 52,428,800 bytes show as 50.
                    if ( fileSize <= 0 )
                    {
                        //GetFileSize에서 실패했을 경우 하드코딩한 다운로드 용량 정보 사용
                        DownloadFileSize        = ConfigControl.GetSafe( 75, GameConfig.BASE_RESOURCE_FILE_SIZE );
                    }
                    else
                    {
                        DownloadFileSize        = fileSize / 1024f / 1024f;
                    }
                    
                    // The back button is enabled while the notice is open and disabled again once
                    // the player confirms.
                    SceneControl.IsEnableBackButton = true;
                    ViewControl.NoticeResourceSize( DownloadFileSize, ( pop, btn ) =>
                    {
                        if ( btn.isOk )
                        {
                            #region Disk 확인
                            int availableSize       = 0;
                            availableSize           = SimpleDiskUtils.DiskUtils.CheckAvailableSpace( true );
                            // The free-space value is compared with the size as it is, and a value
                            // not larger than the size counts as too little. A size of 50 with 50
                            // available gives NotEnoughDiskSize.
                            if ( availableSize <= DownloadFileSize )
                            {
                                State               = STATE.NotEnoughDiskSize;
                            }
                            else
                            {
                                // readyToDownloadListener fires here only when there is enough
                                // space.
                                readyToDownloadListener?.Invoke();
                                State               = STATE.ReadyToDownload;
                            } 
                            #endregion

                            // Set after either disk outcome, so the wait below ends in both cases
                            // and State records which one happened.
                            IsConfirm               = true;
                            SceneControl.IsEnableBackButton = false;
                        }
                        else
                        {
                            
                            // Declining leaves IsConfirm false, so this coroutine keeps waiting
                            // until the signal is cancelled.
                            downloadCancelListener?.Invoke();
                            State                   = STATE.CancelConfirmDownload;
                            
                        }
                    } );

                    while ( !IsConfirm )
                    {
                        yield return null;

                        if ( CancellableSignal.IsCanceled( signal ) )
                            yield break;
                    }
                }
                else
                {
                    // When the size step reports failure, the notice is skipped and the phase goes
                    // straight to ReadyToDownload.
                    readyToDownloadListener?.Invoke();
                    State                           = STATE.ReadyToDownload;
                    yield return null;
                }
            }
            else
            {
                // When every queued file is already stored, no notice is shown.
                readyToDownloadListener?.Invoke();
                State                               = STATE.ReadyToDownload;
                yield return null;
            }

            node                                    = null;
            nodeValue                               = null;
            checkList.Clear();
            checkList                               = null;
        }

        /// <summary>
        /// Downloader 에 의한 다운로드 루틴
        /// </summary>
        /// <param name="signal">Cancellation Token</param>
        /// <param name="count">표본의 갯수로 Progress Bar 를 제어한다.</param>
        /// <returns>Enumerator</returns>
        private static IEnumerator OnDownload( CancellableSignal signal, int count )

        {
            // Takes at most count nodes from the front of the queue, removing each one, and starts
            // a load for each waiting path that is not built in. It then waits for all the loads
            // together. The first failed load ends the wait, cancels the run and sets Except.
            bool isFailed                               = false;
            WWWFileWaiting waiter                       = new WWWFileWaiting();
            // One callback is shared by every load in the batch. Each failure overwrites
            // ErrorMessage, so it ends up holding the last one.
            WWWFile.OnResultCallback errCheckerCallback = ret =>
            {
                if(!ret.Value.IsSucceed)
                {
                    AssetControl.ErrorMessage = "DOWNLOAD_FAILED:" + ret.Value.Except + ", ERR:" + ret.Value.Error + ", URL:" + ret.Value.Url + ", FILE:" + ret.Value.FilePath;
                    isFailed = true;
                }
            };

            // Passed to CheckStatus along with the URL check; the set lives for this one batch
            // only.
            HashSet<string>                             duplicationChecker = new HashSet<string>();
            // Each path's share of the batch range is 1/count. Built-in paths get their full share
            // at once, while queued loads get a tenth and the rest follows the waiter. With 100
            // paths, 40 built in and 60 to load, the bar stands at 0.4 + 0.06 = 0.46 before
            // waiting, and the waiter's progress fills the remaining 0.54.
            float                                       progressMomentumRate = 1f / count;
            float                                       progressMomentumRate_01 = progressMomentumRate * 0.1f;
            float                                       progress = 0f;
            int                                         cnt  = 0;
            LinkedListNode<DownloadPath>                node = DownloadPathList.First;
            for ( int i = 0; i < count && null != node; ++i )
            {
                DownloadPath                            path = node.Value;

                if ( null != path )
                {
                    TYPE                                type = path._UnsafeAccess_Type();
                    string                              url = path._UnsafeAccess_Url();
                    string                              filePath = path._UnsafeAccess_FilePath();
                    string                              version = path._UnsafeAccess_Version();

                    // Paths not in the WAIT state leave the queue without a load and without any
                    // progress credit.
                    if ( DownloadPath.STATUS.WAIT == path.CheckStatus( DownloadUrlChecker, duplicationChecker ) )
                    {
                        if ( path._UnsafeAccess_IsBuiltIn() )
                        {
                            progress += progressMomentumRate;
                        }
                        else
                        {
                            IsDownloading = true;
                            // Waits at the retry gate until TryDownload clears the flag, checking
                            // for a cancel on every frame.
                            while ( IsRequireTryDownload )
                            {
                                yield return null;
                                if ( CancellableSignal.IsCanceled( signal ) )
                                    yield break;
                            }

                            progress += progressMomentumRate_01;
                            waiter.Add( WWWFile.LoadFrom_File_or_Location( type, filePath, version, WWWFile.Location.CreateNet( url, version == null ), 50u, ORDER.RANDOM, errCheckerCallback ) );
                        }
                    }

                    // Every 20 non-null paths, the bar is updated and one frame passes, so a large
                    // batch does not queue all its loads within a single frame.
                    if ( 20 == ++cnt )
                    {
                        cnt = 0;
                        SetSubProgress( progress );
                        yield return null;

                        if ( CancellableSignal.IsCanceled( signal ) )
                        {
                            waiter.Cancel();
                            yield break;
                        }
                    }
                }
                else
                {
                    // A null entry is credited its full share.
                    progress += progressMomentumRate;
                }

                // The next node is read before removal, because Remove detaches the node from the
                // list.
                LinkedListNode<DownloadPath>            nodeTemp = node;
                node = node.Next;
                DownloadPathList.Remove( nodeTemp );
            }
            SetSubProgress( progress );

            float                                       progressRemain = 1f - progress;
            float                                       progressRemainStart = progress;
            // The waiter is started once, after the whole batch has been queued.
            waiter.Start();
            while ( !waiter.IsDone )
            {
                progress = progressRemainStart + waiter.Progress * progressRemain;
                SetSubProgress( progress );
                yield return null;

                if ( CancellableSignal.IsCanceled( signal ) )
                {
                    waiter.Cancel();
                    yield break;
                }

                // A failure stops the wait for the rest of the batch at once.
                if(isFailed)
                {
                    waiter.Cancel();
                    break;
                }
            }

            if(isFailed)
            {
                CancellableSignal.Cancel(signal);
                State                                   = STATE.Except;
            }
        }

        #region Update 통제

        /// <summary>
        /// 설치된 버전. 철회 시 제거.
        /// </summary>
        public static int InstalledAssetVersion
        {
            // Stored in PlayerPrefs and read as 0 when never written, so PlayerPrefs.DeleteAll in
            // Uninstall resets it too.
            get { return PlayerPrefs.GetInt( "ver_asset_i", 0 ); }
            set { PlayerPrefs.SetInt( "ver_asset_i", value ); }
        }

        /// <summary>
        /// True whenever the server's asset version differs from the installed one, in either
        /// direction. A server version lower than the installed one also counts as updating.
        /// </summary>
        public static bool IsUpdating
        {
            get 
            {
                return Client.assetVersion != InstalledAssetVersion;
            }
        }

        #endregion
        /// <summary>
        /// 비동기 : 다운로드에 실패하면 다시 시도하도록 준비하도록한다. OnOpen 의 IsRequireTryDownload 플래그를 true 로 지정 후 유효
        /// </summary>
        public static void TryDownload()
        {
            // Opens the retry gate. Every task waiting in a while(IsRequireTryDownload) loop
            // continues on its next frame, and later downloads no longer wait until Open sets the
            // flag again.
            IsRequireTryDownload                        = false;
        }

        public static void SetIsConfirmTrue()
        {
        }

        /// <summary>
        /// Asks a size service for the total size of the given paths. Each URL converted by
        /// ToCheckFileSize becomes a key of a JSON object whose value is the bucket name; the
        /// object is posted, and the sizes in the answer are summed. The callback receives the
        /// success flag and the total, but a cancelled signal ends the coroutine without calling
        /// it.
        /// </summary>
        public static IEnumerator GetFileSize( CancellableSignal signal, List<DownloadPath> list, System.Action<bool, float> callback )
        {
            LoadingIndicator.Active( 1001 );
            JObject     postData                        = new JObject();
            string      bucketName                      = "asset-bucket";
            List<string> keys                            = new List<string>();
            string      target_url                      = string.Empty;
            for(int i = 0; i < list.Count; ++i)
            {
                if(list[i].Url().Contains("http://unknown-service-provider.empty-url-exception.com/unknwon/data.i.bytes"))
                    continue;

                target_url                              = list[i].Url().ToCheckFileSize(ToResourceDownloadRuleText1, ToResourceDownloadRuleText2);
                // Duplicate keys are skipped because JObject.Add throws for a property name that
                // is already present.
                if(!string.IsNullOrEmpty(target_url) && !keys.Contains(target_url))
                {
                    postData.Add(target_url, bucketName);
                    keys.Add(target_url);
                }
            }
            keys.Clear();
            keys                                        = null;

            string      request_url                     = "https://filesize.example/LIVE";

            bool        isRecivedResponse               = false;
            bool        isSuccess                       = true;
            uint        fileSize                        = 0;

            UnityExtension.RequestData data             = new UnityExtension.RequestData(request_url, new UTF8Encoding().GetBytes(postData.ToString()), response =>
                                                        {
                                                            if(response.isSuccess)
                                                            {
                                                                try
                                                                {
                                                                    // The first and last bytes are dropped and escaped
                                                                    // quotes are restored, so a body sent as a quoted
                                                                    // JSON string parses as an object. A quoted body
                                                                    // holding {\"a\":10,\"b\":20} becomes
                                                                    // {"a":10,"b":20}, and the sum is 30.
                                                                    string jsonString           = Encoding.UTF8.GetString(response.response_byte, 1, response.response_byte.Length - 2);
                                                                    jsonString                  = jsonString.Replace("\\\"", "\"");
                                                                    JObject jobj                = JObject.Parse(jsonString);
                                                                    var dic                     = jobj.ToObject<Dictionary<string, int>>();
                                                                    foreach(KeyValuePair<string, int> kv in dic)
                                                                    {
                                                                        fileSize               += (uint)kv.Value;
                                                                    }
                                                                }
                                                                catch(Exception e)
                                                                {
                                                                    isSuccess                   = false;
                                                                    DebugX.LogError("File Size Check Error.\n{0}", e);
                                                                }
                                                            }
                                                            else
                                                            {
                                                                isSuccess                       = false;
                                                            }
                                                            isRecivedResponse                   = true;
                                                        }, -1);

            // The request runs as its own task, and this coroutine only polls the flag that the
            // request's callback sets.
            CoroutineTaskManager.AddTask(data.UnityWebRequestFromJson());


            while(!isRecivedResponse)
            {
                yield return null;
                if(CancellableSignal.IsCanceled(signal))
                    yield break;
            }

            LoadingIndicator.Complete();

            if(callback != null)
                callback(isSuccess, fileSize);
        }

        /// <summary>
        /// Loads the given paths one at a time, in list order, and reports after each one with its
        /// success, the count done and the total. The third of five paths reports (true, 3, 5). It
        /// stops after the first failure, so the last count reported shows how far it got.
        /// </summary>
        public static IEnumerator DownloadResource( CancellableSignal signal, List<DownloadPath> list, System.Action< bool, int, int > callback )
        {
            bool    isWait                      = false;
            bool    isSuccess                   = false;
            // One WaitUntil instance is reused for every item; it polls the isWait flag that the
            // load callback sets.
            WaitUntil wu                        = new WaitUntil( () => isWait );

            for ( int i = 0; i < list.Count; ++i )
            {
                // The flags are reset before each load so that the wait cannot pass on the
                // previous item's result.
                isWait                              = false;
                isSuccess                           = false;

                WWWFile.LoadFrom_File_or_Location
                    ( list[i].Type()
                    , list[i].FilePath()
                    , list[i].Version()
                    , list[i].Locations()
                    , 16u
                    , ORDER.RANDOM
                    , result =>
                    {
                        isSuccess   = result.Value.IsSucceed;
                        isWait      = true;
                    } );

                // A cancel is noticed only after the next load has started, and it ends the
                // coroutine without a callback.
                if ( CancellableSignal.IsCanceled( signal ) )
                {
                    yield break;
                }
                yield return wu;

                if ( null != callback )
                {
                    callback( isSuccess, i + 1, list.Count );
                }

                if ( !isSuccess )
                {
                    break;
                }
            }
        }

        #region 개발 용 유틸리티
        /// <summary>
        /// 메타 리소스 다운로드를 준비하고 PlayerPrefs 도 제거한다.
        /// </summary>
        public static void Uninstall( bool deletePlayerPrefs = true )
        {
            // With deletePlayerPrefs, every saved preference is removed, including the installed
            // asset version. Without it, only the two version numbers are zeroed. Either way, the
            // next version fetch sees an update unless the server version is 0.
            if ( deletePlayerPrefs )
            {
                PlayerPrefs.DeleteAll();
            }
            else
            {
                Client.assetVersion = 0;
                InstalledAssetVersion = 0;
            }

            // Folder deletions ignore errors, so a failure on the temp folder does not prevent the
            // document folder from being deleted.
            if ( Directory.Exists( AssetPathControl.PATH_FOLDER_TEMP ) )
            {
                try
                {
                    Directory.Delete( AssetPathControl.PATH_FOLDER_TEMP, true );
                }
                catch ( Exception )
                {
                }
            }

            if ( Directory.Exists( AssetPathControl.PATH_FOLDER_DOCUMENT ) )
            {
                try
                {
                    Directory.Delete( AssetPathControl.PATH_FOLDER_DOCUMENT, true );
                }
                catch ( Exception )
                {
                }
            }
        }
        #endregion

        #region Client 편의 인터페이스
        /// <summary>
        /// Filter used by the store-cache task: returning true keeps an entry.
        /// </summary>
        private delegate bool IsValidDataFunc<V>(V data) where V : class;
        /// <summary>
        /// Per-table data for the default task, holding only the key selector. It travels through
        /// paramEx, and the task casts it back.
        /// </summary>
        private sealed class OnOpenStorageDefaultTaskParam<K, V> where V : class
        {
            public Storage<K, V>.GetKeyCallback         getKey;
            public OnOpenStorageDefaultTaskParam(Storage<K, V>.GetKeyCallback getKey)
            {
                this.getKey                             = getKey;
            }
        }

        /// <summary>
        /// Per-table data for the store-cache task: the key selector plus the optional filter
        /// applied after download.
        /// </summary>
        private sealed class OnOpenStorageFromCacheTaskParam<K, V> where V : class
        {
            public Storage<K, V>.GetKeyCallback         getKey;
            public IsValidDataFunc<V>                   validChecker;
            public OnOpenStorageFromCacheTaskParam(Storage<K, V>.GetKeyCallback getKey, IsValidDataFunc<V> validChecker)
            {
                this.getKey                             = getKey;
                this.validChecker                       = validChecker;
            }
        }

        #region Internal Type. 호환성
        /// <summary>
        /// One content start-up step. Returning false makes OnOpenContents call the same step again
        /// on the next frame.
        /// </summary>
        private delegate bool OnOpenContentsCallback();

        /// <summary>
        /// One sheet-list entry: file is the table's full URL, and version is the server's version
        /// number, turned into text for the cache checks.
        /// </summary>
        public class AssetContext
        {
            public string file;

            public int version;

            public override string ToString()
            {
                // Indented JSON of both fields, for logging.
                return JsonConvert.SerializeObject(this, Formatting.Indented).ToString();
            }
        }

        /// <summary>
        /// Progress of the table currently loading. SetProgress only ever raises the value,
        /// Complete forces it to 1, and Clear resets both fields because one handle is reused for
        /// every table.
        /// </summary>
        public sealed class OnOpenStorageSubTaskHandle
        {
            public OnOpenStorageSubTaskHandle()
            {
                Clear();
            }
            public bool                         IsDone      { get; private set; }
            public float                        Progress    { get; private set; }

            public void Clear()
            {
                IsDone                          = false;
                Progress                        = 0f;
            }

            public void Complete()
            {
                IsDone                          = true;
                Progress                        = 1f;
            }

            /// <summary>
            /// Progress 자동 조절
            /// </summary>
            /// <param name="p">p</param>
            public void SetProgress(float p)
            {
                if(Progress < p)
                    Progress                    = p;
            }
        }

        /// <summary>
        /// The fields OnOpenStorage fills in before stepping a table iterator; paramEx holds the
        /// per-table object from registration.
        /// </summary>
        public sealed class OnOpenStorageParseDataParam
        {
            public CancellableSignal                signal;
            public OnOpenStorageSubTaskHandle       taskHandle;
            public string                           typenameFromServer;
            public string                           url;
            public string                           filePath;
            public string                           version;
            public object                           paramEx;
        }
        /// <summary>
        /// One registration: the local file path, the iterator that has not yet started, and its
        /// extra parameter object.
        /// </summary>
        public sealed class OnOpenStorageParseData
        {
            public string                           filePath;
            public IEnumerator                      parseFunc;
            public object                           keepParamEx;
            public OnOpenStorageParseData(string filePath, IEnumerator parseFunc, object keepParamEx)
            {
                this.filePath                       = filePath;
                this.parseFunc                      = parseFunc;
                this.keepParamEx                    = keepParamEx;
            }
        }
        #endregion

        #region Public Types. 제품

        /// <summary>
        /// Ok also covers empty input; Except means parsing or conversion failed.
        /// </summary>
        public enum OPEN_STORAGE_ASYNC_RESULT
        {
            Ok = 0,
            Except = 1,
        }

        /// <summary>
        /// Downloader 가 처리할 URL 들이 WAIT 상태이고 Path 가 Build-In 이 아니라면 다운로드를 시도하기 전 통보
        /// </summary>
        public delegate void OnViewFileSizeConfirmListener();
        public delegate void DownloadCancelListener();
        public delegate void ReadyToDownloadListener();
        /// <summary>
        /// Type of downloadListener, which ResourceDownload invokes before its first batch.
        /// </summary>
        public delegate void DownloadListener();

        /// <summary>
        /// 준비 단계
        /// </summary>
        public enum STATE
        {
            /// <summary>
            /// Set by Close, whether or not the class was open.
            /// </summary>
            None = 0,

            /// <summary>
            /// The version and the sheet list are being fetched.
            /// </summary>
            Network = 1,

            /// <summary>
            /// The tables are being loaded.
            /// </summary>
            OpenStorage = 2,

            /// <summary>
            /// The content steps are running.
            /// </summary>
            OpenContents = 3,

            /// <summary>
            /// The player confirmed the size, but the free space was not larger than it.
            /// </summary>
            NotEnoughDiskSize = 4,

            /// <summary>
            /// The player declined the size notice, and the download phase waits until cancelled.
            /// </summary>
            CancelConfirmDownload = 5,

            /// <summary>
            /// Either there was nothing to confirm, or the player confirmed with enough free space.
            /// </summary>
            ReadyToDownload = 6,

            /// <summary>
            /// Batches are downloading.
            /// </summary>
            Download = 7,

            /// <summary>
            /// The sequence has finished, with or without the resource download.
            /// </summary>
            Done = 8,

            /// <summary>
            /// A load, parse or write failure cancelled the run.
            /// </summary>
            Except = 9,

            /// <summary>
            /// The client is older than required; the first content step sets this.
            /// </summary>
            UpdatedClientVersion = 10,
        } 
        #endregion
        #endregion
    }
}
