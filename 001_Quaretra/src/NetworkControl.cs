/*
 * Runs the client's startup network check as a coroutine. Open resets the client and the related
 * controllers, then OnOpen waits twice. The first wait lasts until loading a JSON manifest has set
 * a server endpoint string; the second lasts until the server state leaves Unknown after a time
 * request. The manifest callback writes the endpoint, notice, permit list and other values that
 * later steps read. On failure it writes "error" or "except" as the endpoint, which
 * CheckServerStatus turns into Failed or NotReachable. CheckTimeSync compares two TimeControl
 * clocks and, when they drift apart, refreshes the time only while logged in and outside in-game,
 * loading and splash scenes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using Ext;
using Ext.Async;
using Ext.Unity3D;
using Ext.Unity3D.Cdn;
using Ext.Debugging;
using UnityEngine;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Quaretra.Network.Command;
using NetworkHandler = Quaretra.Network.Client.NetworkHandler;

namespace Quaretra {
    // <summary>
    // 네트워크 제어.
    // </summary>
    public static class NetworkControl {
        private class BackgroundImage {
            private string tbu;
            public BackgroundImage() { }
        }

        public enum ServerState {
            Unknown,
            Online,
            Maintenance,
            TimeOut,
            Updated,
            Error,
            Failed,
            NotReachable
        }

        /// <summary>
        /// Largest allowed gap in seconds between TimeControl.RealTime and RealTimeBySystem before
        /// CheckTimeSync acts; with 10, a gap of 12.5 seconds triggers a refresh or a deferral,
        /// while 9 does nothing.
        /// </summary>
        public static float TimeSyncCheckRange = 10;
        /// <summary>
        /// Set when a time refresh is needed but was deferred by scene or login state; it makes the
        /// next CheckTimeSync act even when the gap is back in range, and only a successful refresh
        /// or Close clears it.
        /// </summary>
        public static bool NeedUpdateTimeControl;
        public static bool CheckNetworkNotReachable;

        public static bool IsOpened { get; private set; }
        /// <summary>
        /// Online is the only valid state; Maintenance, Updated and every failure state read as
        /// invalid.
        /// </summary>
        public static bool IsValid { get { return State == ServerState.Online; } }
        public static bool IsDone { get; private set; }

        /// <summary>
        /// The endpoint doubles as the completion flag of the manifest step: any non-empty value,
        /// including the "error" and "except" markers, counts as checked, which lets OnOpen's first
        /// wait end on failure too.
        /// </summary>
        public static bool ServerAddressChecked { get { return !string.IsNullOrEmpty(Quaretra.Network.Client.endpoint); } }
        public static string ServerAddressCheckError { get; private set; }
        public static Exception ServerAddressCheckExcept { get; private set; }

        public static ServerState State { get; private set; }
        public static int ServerStateErrCode { get; private set; }
        public static string ServerStateHttpErrorStatus { get; private set; }

        public static string PermitList { get; private set; }
        public static string NoticeAddress { get; private set; }
        public static int DateOfBirth { get; private set; }
        public static string RefundAddress { get; private set; }

        /// <summary>
        /// Handle of the running OnOpen coroutine so Close can remove it; OnOpen clears it itself
        /// when it finishes normally.
        /// </summary>
        private static Coroutine Co_;

        /// <summary>
        /// Base of the manifest URL that CheckManifest extends with the server code and version.
        /// </summary>
        public static string ManifestAddress = "https://manifest-storage.example/game/";

        // <summary>
        // 열림.
        // </summary>
        public static void Open() {
            // Closing first means a second Open cancels the previous check coroutine and resets
            // the flags before starting over.
            Close();
            IsOpened = true;

            State = ServerState.Unknown;
            // Drops any requests still queued on the client and unpauses it, so the manifest and
            // time requests started below can run.
            Quaretra.Network.Client.instance.stopAll();
            Quaretra.Network.Client.instance.pause(false);
            NetworkHandler.updateDisposeEnabled = true;

            AccountControl.Open();
            ApiExceptControl.Open();

            // Each run gets its own CancellableSignal; OnOpen polls it every frame and returns
            // early once it is cancelled.
            Co_ = CoroutineTaskManager.AddTask(OnOpen(new CancellableSignal()));
        }

        // <summary>
        // 닫음.
        // </summary>
        public static void Close() {
            // Guarded so repeated Close calls, including the one at the start of Open, tear down
            // only once.
            if (IsOpened) {
                IsOpened = false;
                IsDone = false;
                State = ServerState.Unknown;
                NeedUpdateTimeControl = false;
                CheckNetworkNotReachable = false;

                // Removing the task stops OnOpen mid-wait, so IsDone stays false until a new Open
                // completes.
                if (Co_ != null) {
                    CoroutineTaskManager.RemoveTask(Co_);
                    Co_ = null;
                }

                TimeControl.Close();
                UserControl.Close();
                ApiExceptControl.Close();
                Quaretra.Network.Client.instance.stopAll();
            }
        }

        /// <summary>
        /// Forwards the per-frame tick to NetworkHandler's dispose step, which Open enables through
        /// updateDisposeEnabled.
        /// </summary>
        public static void Update() {
            NetworkHandler.updateDispose();
        }

        /// <summary>
        /// Returns true only when it has just started a time refresh, during which the app is
        /// suspended and a loading indicator is shown until the callback runs; deferred or unneeded
        /// cases return false.
        /// </summary>
        public static bool CheckTimeSync() {
            if (!IsOpened) return false;
            // Absolute drift in seconds between the two clocks; a server-based time 3 s behind the
            // system-based one gives 3.
            float gapByReal = Mathf.Abs((float)(TimeControl.RealTime - TimeControl.RealTimeBySystem).TotalSeconds);
            if (TimeSyncCheckRange < gapByReal || NeedUpdateTimeControl) {
                // In these scenes the refresh is not started but remembered through
                // NeedUpdateTimeControl, so a later call outside them retries.
                if (SceneControl.SceneId == SceneControl.SCENE_TYPE.Ingame
                    || SceneControl.SceneId == SceneControl.SCENE_TYPE.IngameLoading
                    || SceneControl.SceneId == SceneControl.SCENE_TYPE.Splash) {

                    NeedUpdateTimeControl = true;
                    return false;
                }

                if (LoginControl.IsLogined == true) {
                    SceneControl.AppSuspend();
                    LoadingIndicator.ActiveTwo();

                    // On failure NeedUpdateTimeControl stays set, so the next call retries even if
                    // the gap is small by then; resume and indicator completion run on either
                    // outcome to pair with the suspend and indicator calls above.
                    TimeControl.Refresh((NetworkHandler handler) => {
                        if (handler.isSucceed) {
                            NeedUpdateTimeControl = false;
                        }

                        SceneControl.AppResume();
                        LoadingIndicator.CompleteTwo();

                    }, false);

                    return true;
                } else {
                    NeedUpdateTimeControl = true;
                    return false;
                }
            }

            return false;
        }

        /// <summary>
        /// Polls once per frame; each wait ends either on cancellation, which leaves IsDone false,
        /// or when its condition holds. The status check starts only after the first wait, so it
        /// sees the endpoint the manifest set.
        /// </summary>
        private static IEnumerator OnOpen(CancellableSignal signal) {
            // 서버 주소 체크.
            CheckServerAddress();
            do {
                yield return null;
                if (CancellableSignal.IsCanceled(signal)) { yield break; }
            }
            while (ServerAddressChecked == false);

            // 서버 상태 체크.
            CheckServerStatus();
            do {
                yield return null;
                if (CancellableSignal.IsCanceled(signal)) { yield break; }
            }
            while (State == ServerState.Unknown);

            // 네트워크 체크가 완료되었다.
            IsDone = true;
            // Cleared so a later Close does not try to remove a finished task.
            Co_ = null;
        }

        private static void CheckServerAddress() {

            // Nulling the endpoint makes ServerAddressChecked false until the manifest callback
            // writes a value; without it OnOpen could pass its first wait at once on a stale
            // endpoint.
            Quaretra.Network.Client.endpoint = null;
            ServerAddressCheckError = null;
            ServerAddressCheckExcept = null;

            // When server selection is on and no server is chosen yet, the manifest load waits for
            // the popup result, which can also supply a bypass address that later overrides the
            // manifest's endpoint.
            if (VersionControl.IsSelectServer == true && VersionControl.SelectServerType == ServerType.Unknown) {
                Popup.Open("Popup_SelectServer", new Popup.Param(), (pop, btn) => {
                    SelectServerPopup.Result result = (SelectServerPopup.Result)btn;
                    VersionControl.SelectServerType = result.serverType;
                    VersionControl.BypassServerAddress = result.redirectServer;
                    CheckManifest();
                });
            } else {
                CheckManifest();
            }
        }

        private static void CheckManifest() {

            // Builds base + server code + "/manifest/" + version + ".json?t=" + current UTC Unix
            // milliseconds; server code "dev" and version "1.0.0" give base +
            // "dev/manifest/1.0.0.json?t=" followed by a millisecond count that changes on every
            // request.
            var sb = new StringBuilder(128);
            sb.Append(ManifestAddress);
            sb.Append(VersionControl.ServerCode);
            sb.Append("/manifest/");
            sb.Append(VersionControl.VersionString);
            sb.Append(".json?t=");
            sb.Append(TimeExtension.DateTimeToUnixTimeMs(DateTime.UtcNow));
            LoadManifest(sb.ToString());
        }

        private static void LoadManifest(string manifest_url) {

            // 버전 파일 읽기 시도.
            WWWFile.LoadFrom_Location(
                WWWFile.TYPE.Utf8,
                WWWFile.Location.CreateNet(manifest_url, true),
                0u,
                WWWFile.ORDER.CacheOrDown,
                (WWWFile.Result ret) => {

                    // Any exception while reading the required keys lands in the catch below,
                    // which sets the "except" marker so OnOpen still moves on.
                    if (ret.Value.IsSucceed) {
                        try {
                            JObject version = (JObject)JsonConvert.DeserializeObject(ret.Value.Utf8);

                            string permit = version["permit"].Value<string>();
                            string notice = version["not"].Value<string>();
                            string serverAddress = version["api"].Value<string>();
                            string coltlineVerIos = version["ios"].Value<string>();
                            string coltlineVerAos = version["aos"].Value<string>();
                            string cryption = version["cry"].Value<string>();
                            string builtInAddress = version["biv"].Value<string>();

                            string termsKrAddress = version["trm_kr"].Value<string>();
                            string privacyKrAddress = version["pri_kr"].Value<string>();

                            string termsEnAddress = version["trm_en"].Value<string>();
                            string privacyEnAddress = version["pri_en"].Value<string>();

                            string dobAddress = version["webnotice"].Value<string>();
                            DateOfBirth = version["dob"].Value<int>();

                            // Optional keys fall back to defaults: an empty forced server code,
                            // terms version 0 and no backgrounds.
                            string forcedServerCode = string.Empty;
                            if (version["fsc"] != null) {
                                forcedServerCode = version["fsc"].Value<string>();
                            }
                            int termsAndPolicyversion = 0;
                            if (version["tpv"] != null) {
                                termsAndPolicyversion = version["tpv"].Value<int>();
                            }
                            int bgCount = 0;
                            if (version["tbuc"] != null)
                                bgCount = version["tbuc"].Value<int>();
                            // With "tbuc" 3 and a "tbu" format string, bg gets that string
                            // formatted with 0, 1 and 2; without "tbu" the array keeps bgCount
                            // null entries.
                            string[] bg = new string[bgCount];
                            
                            if (version["tbu"] != null) {
                                for (int i = 0; i < bgCount; i++) {
                                    bg[i] = string.Format(version["tbu"].Value<string>(), i);
                                }
                            }

                            // English takes the "furl_tw" refund URL and every other language
                            // takes "furl_jp"; if the chosen key is absent, RefundAddress keeps
                            // its previous value.
                            switch (LocaleControl.LanguageBuiltInType) {
                                case Language.English:
                                    if (version["furl_tw"] != null)
                                        RefundAddress = version["furl_tw"].Value<string>();
                                    break;

                                default:
                                    if (version["furl_jp"] != null)
                                        RefundAddress = version["furl_jp"].Value<string>();
                                    break;
                            }

                            PermitList = permit;
                            NoticeAddress = notice;

                            // A notice shorter than five characters counts as no notice; an empty
                            // NoticeAddress later lets CheckServerStatus go on to the time request
                            // instead of reporting maintenance.
                            if (NoticeAddress.Length < 5)
                                NoticeAddress = String.Empty;
                            else {
                                // If no language is set yet, it is first derived from the device
                                // language so the notice file chosen below matches it.
                                if (LocaleControl.LanguageBuiltInType == Language.None) {
                                    Language language = Language.Korean;
                                    language = LanguageConvert.ConvertLanguage(Application.systemLanguage);
                                    LocaleControl.LanguageCode = (short)language;
                                }
                                switch (LocaleControl.LanguageBuiltInType) {
                                    case Language.English:
                                        // Keeps the part of the notice URL before the first
                                        // "xxxxxx" and appends a language-specific file name.
                                        NoticeAddress = string.Format("{0}{1}", NoticeAddress.Substring(0, NoticeAddress.IndexOf("xxxxxx")), "zhTW.html");
                                        break;
                                    default:
                                        NoticeAddress = string.Format("{0}{1}", NoticeAddress.Substring(0, NoticeAddress.IndexOf("xxxxxx")), "jaJP.html");
                                        break;
                                }
                            }

                            // A bypass address from the selection popup takes precedence over the
                            // manifest's "api" address.
                            if (!string.IsNullOrEmpty(VersionControl.BypassServerAddress)) {
                                Quaretra.Network.Client.endpoint = VersionControl.BypassServerAddress;
                            } else {
                                Quaretra.Network.Client.endpoint = serverAddress;
                            }

                            VersionControl.BuiltInAddress = builtInAddress;
                            VersionControl.SetCutlineVersion(coltlineVerIos, coltlineVerAos);
                            // Convert.ToBoolean accepts "true" or "false" text in any case; other
                            // text throws into the catch.
                            Quaretra.Network.Client.isCryption = Convert.ToBoolean(cryption);

                            AssetControl.ForcedServerCode = forcedServerCode;
                            LoginControl.FinalTermsAndPolicyVersion = termsAndPolicyversion;

                            AssetControl.TitleBackgoundUrl = bg;
                        } catch (Exception e) {
                            // The marker makes ServerAddressChecked true so OnOpen's first wait
                            // ends, and CheckServerStatus treats it as a failed lookup.
                            Quaretra.Network.Client.endpoint = "except";
                            ServerAddressCheckError = "except";
                            ServerAddressCheckExcept = e;

                            DebugX.LogWarning("MANIFEST_LOAD_EXCEPT: {0}", ServerAddressCheckExcept);
                        }
                    } else {
                        // A load failure keeps the loader's error and exception for callers and
                        // marks the endpoint the same way.
                        Quaretra.Network.Client.endpoint = "error";
                        ServerAddressCheckError = ret.Value.Error;
                        ServerAddressCheckExcept = ret.Value.Except;
                    }
                }
            );
        }

        /// <summary>
        /// When a permit list exists, asks for the client IP and clears NoticeAddress if the list
        /// text contains that IP, so such a client skips the notice-based maintenance state; the
        /// callback runs in both branches, after the request returns in the first.
        /// </summary>
        private static void GetClientIP(Action callback) {
            if (string.IsNullOrEmpty(PermitList) == false) {
                PlatformCommand.getClientIP((NetworkHandler handle, string ipAddress) => {
                    if (handle.isSucceed && PermitList.Contains(ipAddress)) {
                        NoticeAddress = string.Empty;
                    }
                    if (callback != null)
                        callback();
                }).setTimer(15, -1).setExternalOption(1);
            } else {
                if (callback != null)
                    callback();
            }
        }

        /// <summary>
        /// Either marker means the manifest step failed; device reachability picks NotReachable or
        /// Failed, and State leaves Unknown at once so OnOpen's second wait ends.
        /// </summary>
        private static void CheckServerStatus() {
            if (Quaretra.Network.Client.endpoint == "error" || Quaretra.Network.Client.endpoint == "except") {
                if (Application.internetReachability == NetworkReachability.NotReachable) {
                    State = ServerState.NotReachable;
                    ServerStateHttpErrorStatus = "vc not found";
                } else {
                    State = ServerState.Failed;
                    ServerStateHttpErrorStatus = "vc not found";
                }

                return;
            }

            // State stays Unknown until TimeControl.Open answers, which holds OnOpen in its second
            // wait; a canceled request keeps it Unknown.
            State = ServerState.Unknown;
            GetClientIP(() => {
                TimeControl.Open((NetworkHandler handle) => {

                    // With no notice and no version shortfall, the time request result decides the
                    // state; a notice gives Maintenance, and IsLessVersion true gives Updated in
                    // either branch.
                    if (String.IsNullOrEmpty(NoticeAddress) == true) {
                        if (VersionControl.IsLessVersion == false) {
                            if (handle.isSucceed)
                                State = ServerState.Online;
                            else if (handle.isCanceled)
                                State = ServerState.Unknown;
                            else if (handle.isFailed) {
                                DebugX.LogWarning("ERROR: {0}", handle);
                                ServerStateErrCode = handle.code;
                                // HTTP failures and timeouts are matched by status before any
                                // codes are checked; code -2003 maps to Updated, -1008 to
                                // Maintenance, and any other code to Error.
                                if (handle.status == NetworkHandler.STATUS.FailedHttp) {
                                    State = ServerState.Failed;
                                    ServerStateHttpErrorStatus = handle.httpErrorStatus;
                                } else if (handle.status == NetworkHandler.STATUS.FailedTimeout)
                                    State = ServerState.TimeOut;
                                else if (handle.code == -2003)
                                    State = ServerState.Updated;
                                else if (handle.code == -1008)
                                    State = ServerState.Maintenance;
                                else {
                                    State = ServerState.Error;
                                    ServerStateErrCode = handle.code;
                                }
                            } else
                                State = ServerState.Unknown;
                        } else
                            State = ServerState.Updated;
                    } else {
                        if (VersionControl.IsLessVersion == false)
                            State = ServerState.Maintenance;
                        else
                            State = ServerState.Updated;
                    }
                });
            });
        }
    }
}
