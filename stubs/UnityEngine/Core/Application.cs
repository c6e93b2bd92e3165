// Stand-in for the Unity engine's Time, Application, Screen and SystemInfo (no Unity here): time comes from
// EngineLoop's frames, the data folders from the GAME_DATA_ROOT setting, the screen is a fixed 1136x640 unless
// SetResolution changes it, and OpenURL/Quit are only recorded.
using System;
using System.IO;

namespace UnityEngine
{
    public static class Time
    {
        static float s_TimeScale = 1f;

        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float smoothDeltaTime { get; private set; }
        public static float realtimeSinceStartup { get; private set; }
        public static int frameCount { get; private set; }

        public static float timeScale
        {
            get { return s_TimeScale; }
            set { s_TimeScale = Math.Max(0f, value); }
        }

        internal static void Advance(float dt)
        {
            if (dt < 0f)
                dt = 0f;
            frameCount++;
            unscaledDeltaTime = dt;
            unscaledTime += dt;
            // realtimeSinceStartup moves only by the frame steps passed to Advance, not by
            // wall-clock time as in Unity, so it stands still between frames.
            realtimeSinceStartup += dt;
            deltaTime = dt * s_TimeScale;
            time += deltaTime;
            smoothDeltaTime = frameCount == 1 ? deltaTime : smoothDeltaTime + (deltaTime - smoothDeltaTime) * 0.2f;
        }

        /// <summary>
        /// Reset has no Unity counterpart: it puts every clock, the frame count and timeScale back
        /// to their starting values.
        /// </summary>
        internal static void Reset()
        {
            time = deltaTime = unscaledTime = unscaledDeltaTime = smoothDeltaTime = realtimeSinceStartup = 0f;
            frameCount = 0;
            s_TimeScale = 1f;
        }
    }

    public enum RuntimePlatform
    {
        OSXEditor = 0,
        OSXPlayer = 1,
        WindowsPlayer = 2,
        WindowsEditor = 7,
        IPhonePlayer = 8,
        Android = 11,
        LinuxPlayer = 13,
        LinuxEditor = 16,
    }

    public enum SystemLanguage
    {
        Afrikaans = 0, Arabic = 1, Basque = 2, Belarusian = 3, Bulgarian = 4, Catalan = 5, Chinese = 6, Czech = 7, Danish = 8,
        Dutch = 9, English = 10, Estonian = 11, Faroese = 12, Finnish = 13, French = 14, German = 15, Greek = 16, Hebrew = 17,
        Hungarian = 18, Icelandic = 19, Indonesian = 20, Italian = 21, Japanese = 22, Korean = 23, Latvian = 24, Lithuanian = 25,
        Norwegian = 26, Polish = 27, Portuguese = 28, Romanian = 29, Russian = 30, SerboCroatian = 31, Slovak = 32, Slovenian = 33,
        Spanish = 34, Swedish = 35, Thai = 36, Turkish = 37, Ukrainian = 38, Vietnamese = 39, ChineseSimplified = 40,
        ChineseTraditional = 41, Unknown = 42,
    }

    public enum NetworkReachability
    {
        NotReachable = 0,
        ReachableViaCarrierDataNetwork = 1,
        ReachableViaLocalAreaNetwork = 2,
    }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        static string s_Root;

        /// <summary>Raised for every Debug.Log* message.</summary>
        public static event LogCallback logMessageReceived;

        [ThreadStatic] static bool s_InLogHandler;

        internal static void RaiseLog(string condition, LogType type)
        {
            LogCallback handlers = logMessageReceived;
            // A handler's own log lines are not sent back to the handlers.
            if (handlers == null || s_InLogHandler)
                return;
            s_InLogHandler = true;
            try
            {
                string stackTrace = StackTraceUtility.ExtractStackTrace();
                foreach (LogCallback handler in handlers.GetInvocationList())
                {
                    try
                    {
                        handler(condition, stackTrace, type);
                    }
                    catch (Exception e)
                    {
                        Console.Out.WriteLine("[Exception] in a log handler: " + e);
                    }
                }
            }
            finally
            {
                s_InLogHandler = false;
            }
        }

        // GAME_DATA_ROOT, or a "game-data" folder under the system temp folder.
        static string Root
        {
            get
            {
                if (s_Root == null)
                {
                    string root = Environment.GetEnvironmentVariable("GAME_DATA_ROOT");
                    if (string.IsNullOrEmpty(root))
                        root = Path.Combine(Path.GetTempPath(), "game-data");
                    // The root is read once and kept until Application.Reset, so a later change of
                    // GAME_DATA_ROOT takes effect only after a reset.
                    s_Root = Path.GetFullPath(root);
                }
                return s_Root;
            }
        }

        internal static string DataFile(string name) { return Path.Combine(Root, name); }

        static string Folder(string name)
        {
            string path = Path.Combine(Root, name);
            // Each read of persistentDataPath or temporaryCachePath creates its folder under the
            // root if it is missing; dataPath and streamingAssetsPath are only combined, never
            // created.
            Directory.CreateDirectory(path);
            return path;
        }

        public static string persistentDataPath { get { return Folder("persistent"); } }
        public static string temporaryCachePath { get { return Folder("cache"); } }
        public static string streamingAssetsPath { get { return Path.Combine(Root, "StreamingAssets"); } }
        public static string dataPath { get { return Path.Combine(Root, "data"); } }

        public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
        public static bool isEditor { get { return false; } }
        public static bool isMobilePlatform { get { return false; } }
        public static bool isPlaying { get { return true; } }
        public static string version { get { return "1.0"; } }
        public static string identifier { get { return ""; } }
        public static SystemLanguage systemLanguage { get { return SystemLanguage.English; } }
        public static NetworkReachability internetReachability { get { return NetworkReachability.ReachableViaLocalAreaNetwork; } }
        public static int targetFrameRate { get; set; } = -1;
        public static bool runInBackground { get; set; }

        /// <summary>Records the URL in EngineLoop.OpenedUrls; nothing is opened.</summary>
        public static void OpenURL(string url)
        {
            EngineLoop.OpenedUrls.Add(url);
        }

        /// <summary>Sends OnApplicationQuit to the scripts once, saves PlayerPrefs and sets EngineLoop.QuitRequested.</summary>
        public static void Quit()
        {
            if (EngineLoop.QuitRequested)
                return;
            EngineLoop.QuitRequested = true;
            EngineLoop.SendToAll("OnApplicationQuit", null);
            PlayerPrefs.Save();
        }

        internal static void Reset()
        {
            s_Root = null;
            targetFrameRate = -1;
            runInBackground = false;
        }
    }

    public enum DeviceType
    {
        Unknown = 0,
        Handheld = 1,
        Console = 2,
        Desktop = 3,
    }

    public static class SystemInfo
    {
        public static string operatingSystem { get { return Environment.OSVersion.ToString(); } }
        public static string deviceModel { get { return "PC"; } }
        public static string deviceName { get { return Environment.MachineName; } }
        public static DeviceType deviceType { get { return DeviceType.Desktop; } }

        /// <summary>A stable id for this machine (a hash of its name).</summary>
        public static string deviceUniqueIdentifier
        {
            get
            {
                using (var sha = System.Security.Cryptography.SHA1.Create())
                {
                    byte[] hash = sha.ComputeHash(System.Text.Encoding.UTF8.GetBytes(Environment.MachineName));
                    return BitConverter.ToString(hash).Replace("-", "").ToLowerInvariant();
                }
            }
        }
    }

    public enum ScreenOrientation
    {
        Unknown = 0,
        Portrait = 1,
        PortraitUpsideDown = 2,
        LandscapeLeft = 3,
        LandscapeRight = 4,
        AutoRotation = 5,
        Landscape = 3,
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public static class Screen
    {
        public static int width { get; private set; } = 1136;
        public static int height { get; private set; } = 640;
        public static bool fullScreen { get; set; } = true;
        public static ScreenOrientation orientation { get; set; } = ScreenOrientation.LandscapeLeft;
        public static bool autorotateToPortrait { get; set; }
        public static bool autorotateToPortraitUpsideDown { get; set; }
        public static bool autorotateToLandscapeLeft { get; set; } = true;
        public static bool autorotateToLandscapeRight { get; set; } = true;
        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            Screen.width = width;
            Screen.height = height;
            fullScreen = fullscreen;
        }

        public static void SetResolution(int width, int height, bool fullscreen, int preferredRefreshRate)
        {
            // preferredRefreshRate is ignored here, where Unity uses it as the refresh rate in
            // full screen.
            SetResolution(width, height, fullscreen);
        }

        internal static void Reset()
        {
            width = 1136;
            height = 640;
            fullScreen = true;
            orientation = ScreenOrientation.LandscapeLeft;
            autorotateToPortrait = autorotateToPortraitUpsideDown = false;
            autorotateToLandscapeLeft = autorotateToLandscapeRight = true;
            sleepTimeout = SleepTimeout.SystemSetting;
        }
    }
}
