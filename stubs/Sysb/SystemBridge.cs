// Stand-in for the studio's native system bridge Sysb (no native code here): the strings and values the native side
// hands the game come from settings. CopyStringManaged returns the cipher key from the environment variable
// GAME_CIPHER_KEY (null when unset); the bundle version code and identifier come from GAME_BUNDLE_VERSION_CODE and
// GAME_BUNDLE_IDENTIFIER, with plain defaults.
using System;

namespace Sysb
{
    public static class SystemBridge
    {
        private const int DefaultBundleVersionCode = 1;
        private const string DefaultBundleIdentifier = "com.example.game";

        /// <summary>The protected string of that id, up to length characters: the key set in GAME_CIPHER_KEY.</summary>
        public static string CopyStringManaged(int id, int length)
        {
            return Environment.GetEnvironmentVariable("GAME_CIPHER_KEY");
        }

        /// <summary>The application's version code (GAME_BUNDLE_VERSION_CODE, default 1).</summary>
        public static int BundleVersionCode
        {
            get
            {
                int code;
                string value = Environment.GetEnvironmentVariable("GAME_BUNDLE_VERSION_CODE");
                return int.TryParse(value, out code) ? code : DefaultBundleVersionCode;
            }
        }

        /// <summary>The application's identifier (GAME_BUNDLE_IDENTIFIER, default "com.example.game").</summary>
        public static string BundleIdentifier
        {
            get
            {
                string value = Environment.GetEnvironmentVariable("GAME_BUNDLE_IDENTIFIER");
                return string.IsNullOrEmpty(value) ? DefaultBundleIdentifier : value;
            }
        }
    }
}
