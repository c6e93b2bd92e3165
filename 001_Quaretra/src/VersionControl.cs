/*
 * Gathers what the client knows about its own build and target server: a build config read once
 * from a bundled JSON resource, the app version, platform and asset numbers, and a few values kept
 * in PlayerPrefs. Config loads the resource lazily and caches it; ServerType, ServerCode,
 * VersionServer and the tracking properties all read from that cached object, so ClearConfig
 * forces a reload on next access. VersionStringDevelopment joins most of these values into one
 * dotted string. SetCutlineVersion compares the client version against a minimum sent in for each
 * platform and records the result in IsLessVersion.
 */
using Quaretra.Network;
using Newtonsoft.Json;
using System.Text;
using UnityEngine;

namespace Quaretra
{
    public static class VersionControl
    {
        public static readonly string[] SERVERTYPE_NAME = { "DEV", "DEVBETA", "QA", "QABETA", "REVIEW", "LIVE" };

        #region [custom build system] ========== ========== ========== ==========

        /// <summary>
        /// Shape of the JSON in the Data/build resource; fields missing from the JSON keep the
        /// defaults written here, and ToString writes the object back out as indented JSON.
        /// </summary>
        public class BuildConfig
        {
        	public int buildNumber;
            public int serverVersion = 8;
        	public ServerType serverType;
            public bool useSelectServer;
        	public bool useDevice;
            public Device device = Device.IOS;
        	public TrackingType trackingType;
        	public bool trackingDebugMode;
            
            public override string ToString()
            {
                return JsonConvert.SerializeObject(this, Formatting.Indented);
            }
        }

        private static BuildConfig buildConfig = null;

        private static BuildConfig Config
        {
            get
            {
                // After the file is loaded, select-server mode is switched off and the server type
                // is set to Live whatever the file says, so ServerType resolves to Live until
                // ClearConfig and a reload.
                if (buildConfig == null)
                {
                    buildConfig = LoadBuildConfig();
                    buildConfig.useSelectServer = false;
                    buildConfig.serverType = ServerType.Live;
                }
                return buildConfig;
            }
        }

        private static BuildConfig LoadBuildConfig()
        {
            BuildConfig tmpBuildConfig = null;
            // Resources.Load returns null when no asset exists at that path, in which case a
            // default BuildConfig is used and Client.apiVersion is left as it was.
            TextAsset asset = Resources.Load<TextAsset>("Data/build");
            if (asset != null)
            {
                tmpBuildConfig= JsonConvert.DeserializeObject<BuildConfig>(asset.text);
            	// Only a successfully loaded file pushes its serverVersion into Client.apiVersion,
            	// so this side effect runs again each time the config is reloaded after
            	// ClearConfig.
            	Client.apiVersion = tmpBuildConfig.serverVersion;
            } else
            {
                tmpBuildConfig = new BuildConfig();
            }

            return tmpBuildConfig;
        }

        private static ServerType selectServerType = ServerType.Unknown;
        public static ServerType SelectServerType
        {
            get
            {
                // The stored value is cached after the first read unless it maps to Unknown, in
                // which case PlayerPrefs is read again on the next access.
                if (selectServerType == ServerType.Unknown)
                {
                    selectServerType = (ServerType)PlayerPrefs.GetInt("SelectServerType", -1);
                }
                return selectServerType;
            }
            set
            {
                // Saving right away keeps the choice across a restart even if the app is closed
                // without a clean shutdown.
                PlayerPrefs.SetInt("SelectServerType", (int)value);
                PlayerPrefs.Save();
            }
        }

        public static bool IsSelectServer
        {
            get
            {
                return Config.useSelectServer;
            }
        }

        public static string BypassServerAddress
        {
            get
            {
                return PlayerPrefs.GetString("BypassServerAddress", string.Empty);
            }
            set
            {
                PlayerPrefs.SetString("BypassServerAddress", value);
                PlayerPrefs.Save();
            }
        }

        public static ServerType ServerType
        {
            get
            {
                // In select-server mode the server comes from the player's saved choice; otherwise
                // it comes from the build config.
                if (IsSelectServer)
                {
                    return SelectServerType;
                }

                return Config.serverType;
            }
        }

        public static string ServerCode
        {
            get
            {
                // Inverse of GetServerType: each known type maps to the lowercase code accepted
                // there, so GetServerType(ServerCode) returns ServerType for the six named types.
                switch (ServerType)
                {
                    case ServerType.Dev: return "dev";
                    case ServerType.DevBeta: return "devBeta";
                    case ServerType.Qa: return "qa";
                    case ServerType.QaBeta: return "qaBeta";
                    case ServerType.Review: return "review";
                    case ServerType.Live: return "live";
                }

                return "unknown";
            }
        }

        public static ServerType GetServerType(string server)
        {
            // Matching is case-sensitive, so "Dev" or "LIVE" fall through to Unknown.
            switch (server)
            {
                case ("dev"):
                    return ServerType.Dev;
                case ("devBeta"):
                    return ServerType.DevBeta;
                case ("qa"):
                    return ServerType.Qa;
                case ("qaBeta"):
                    return ServerType.QaBeta;
                case ("review"):
                    return ServerType.Review;
                case ("live"):
                    return ServerType.Live;
            }
            return ServerType.Unknown;
        }

        public static Device TargetDevice
        {
            get
            {
                // Returns Android regardless of the device field in the build config, and
                // SetCutlineVersion relies on this to pick the Android minimum.
                return Device.ANDROID;
            }
        }

        #endregion

        private static string versionString = null;
        public static string VersionString
        {
            get
            {
                if (versionString == null)
                {
                    versionString = AppConfig.Version;
                }

                return versionString;
            }
        }

        private static StringBuilder sbVersionPrint;
        public static string VersionPrint
        {
            get
            {
                if (sbVersionPrint == null)
                {
                    // One builder is reused across calls to avoid a fresh allocation per read;
                    // Length = 0 clears the previous contents first.
                    sbVersionPrint = new StringBuilder(32);
                }
                sbVersionPrint.Length = 0;
                sbVersionPrint.Append("V ");
                sbVersionPrint.Append(VersionString);

                return sbVersionPrint.ToString();
            }
        }

        private static StringBuilder sbVersionDetail;
        public static string VersionStringDevelopment
        {
            get
            {
                if (sbVersionDetail == null)
                {
                    sbVersionDetail = new StringBuilder(32);
                }

                sbVersionDetail.Length = 0;
                // Example with version "1.2.3", build 42, bundle code 105, server version 8, no
                // select mode and Live: "1.2.3.42.105.8.live-tk-" followed by the lowercased
                // tracking type, then "-debug" if tracking debug is on.
                sbVersionDetail.Append(VersionString).Append('.');
                sbVersionDetail.Append(BuildNumber).Append('.');
                sbVersionDetail.Append(VersionPlatform).Append('.');
                sbVersionDetail.Append(VersionServer);
                if (IsSelectServer)
                {
                    sbVersionDetail.Append('-').Append("select");
                }
                sbVersionDetail.Append('.').Append(ServerCode);
                sbVersionDetail.Append('-').Append("tk");
                sbVersionDetail.Append('-').Append(TrackingTypeString);
                if (TrackingDebug)
                {
                    sbVersionDetail.Append('-').Append("debug");
                }

                return sbVersionDetail.ToString();
            }
        }

        public static int BuildNumber
        {
            get
            {
                return BuildInfo.Serial;
            }
        }

        public static int VersionPlatform
        {
            get
            {
                return Sysb.SystemBridge.BundleVersionCode;
            }
        }

        public static int VersionServer
        {
            get
            {
                return Config.serverVersion;
            }
        }

        public static int VersionClientAsset
        {
            get
            {
                return Client.assetVersion;
            }
        }

        /// <summary>
        /// Set only by SetCutlineVersion; false until that method has run.
        /// </summary>
        public static bool IsLessVersion
        {
            private set;
            get;
        }

        public static TrackingType TrackingTypeValue
        {
            get
            {
                return Config.trackingType;
            }
        }

        public static string TrackingTypeString
        {
            get
            {
                return Config.trackingType.ToString().ToLower();
            }
        }

        public static bool TrackingDebug
        {
            get
            {
                return Config.trackingDebugMode;
            }
        }

        public static void SetCutlineVersion(string iosVersion, string aosVersion)
        {
            // Each version is padded to three numeric parts with zeros, so "2" is treated as
            // 2.0.0; a part that is not a plain integer makes int.Parse throw a FormatException
            // before IsLessVersion is touched.
            string[] targetVersion = (TargetDevice == Device.IOS ? iosVersion : aosVersion).Split('.');
            int[] cutVersion = { 0 < targetVersion.Length ? int.Parse(targetVersion[0]) : 0,
                                1 < targetVersion.Length ? int.Parse(targetVersion[1]) : 0,
                                2 < targetVersion.Length ? int.Parse(targetVersion[2]) : 0 };

            string[] myVersion = VersionString.Split('.');
            int[] clientVersion = { 0 < myVersion.Length ? int.Parse(myVersion[0]) : 0,
                                1 < myVersion.Length ? int.Parse(myVersion[1]) : 0,
                                2 < myVersion.Length ? int.Parse(myVersion[2]) : 0 };

            // Compares major, then minor, then patch, stopping at the first part that differs.
            // Example: minimum "1.2.0" against client "1.1.9" has equal majors and 2 > 1, so
            // IsLessVersion becomes true; an equal version leaves it false.
            IsLessVersion = false;

            if (cutVersion[0] > clientVersion[0]) IsLessVersion = true;
            else if (cutVersion[0] == clientVersion[0])
            {
                if (cutVersion[1] > clientVersion[1])
                {
                    IsLessVersion = true;
                }
                else if (cutVersion[1] == clientVersion[1])
                {
                    if (cutVersion[2] > clientVersion[2]) IsLessVersion = true;
                }
            }
        }

        public static string BuiltInAddress
        { 
            get;
            set;
        }

        public static int DateOfBirth
        {
            get
            {
                // The key includes the last logged-in object id, so each account keeps its own
                // value; an id with no stored entry reads as 0.
                return PlayerPrefs.GetInt(string.Format("DateOfBirth_{0}", LoginControl.LastLoginedObjectId));
            }
            set
            {
                PlayerPrefs.SetInt(string.Format("DateOfBirth_{0}", LoginControl.LastLoginedObjectId), value);
                // CheckDateOfBirth reads the value back through the getter and sets IsDateOfBirth
                // from the comparison.
                CheckDateOfBirth(value);
            }
        }

        public static bool IsDateOfBirth
        { 
            get; set; 
        }   

        public static void ClearConfig()
        {
            // Only drops the cache; the next read of Config reloads the resource and applies the
            // Live and select-server overrides again.
            buildConfig = null;
        }

        public static void CheckDateOfBirth(int value)
        {
            // The getter reads PlayerPrefs under the current account's key, so the result depends
            // on LoginControl.LastLoginedObjectId at the time of the call.
            if (DateOfBirth == value)
            {
                IsDateOfBirth = true;
            }
            else
            {
                IsDateOfBirth = false;
            }
        }
    }

}
