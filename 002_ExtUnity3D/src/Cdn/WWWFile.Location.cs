using System;
using System.IO;
using UnityEngine;

namespace Ext.Unity3D.Cdn
{
    public static partial class WWWFile
    {
        /// <summary>
        /// A place a load may take its data from: a net url (http, https, ftp) read through WWW, or a
        /// local file (a file:// uri or a rooted path, e.g. under Application.streamingAssetsPath).
        /// </summary>
        public sealed class Location
        {
            /// <summary>
            /// Tells whether a finished WWW holds good data.
            /// </summary>
            public delegate bool ValidChecker(WWW www);

            /// <summary>
            /// Checker for net locations created without one; null accepts every answer without an
            /// error.
            /// </summary>
            public static ValidChecker NetDefaultValidChecker;

            public string url;

            /// <summary>
            /// True when no version names the data at this url, so it may differ from one load to the
            /// next: it is not kept in the RAM cache.
            /// </summary>
            public readonly bool noCache;

            public readonly ValidChecker validChecker;

            private Location(string url, bool noCache, ValidChecker validChecker)
            {
                this.url = url;
                this.noCache = noCache;
                this.validChecker = validChecker;
            }

            public bool IsNet { get { return IsNetUrl(this.url); } }

            /// <summary>
            /// One net location.
            /// </summary>
            public static Location[] CreateNet(string url, bool noCache, ValidChecker validChecker = null)
            {
                return new Location[] { new Location(url, noCache, validChecker) };
            }

            /// <summary>
            /// The location of url, chosen by its scheme (net, or local file); without a version it
            /// is noCache. filePath is the install target of the load and is not a location itself.
            /// </summary>
            public static Location[] CreateAuto(string filePath, string url, string version)
            {
                return new Location[] { new Location(url, version == null, null) };
            }

            internal bool IsValid(WWW www)
            {
                ValidChecker checker = this.validChecker ?? NetDefaultValidChecker;
                return checker == null || checker(www);
            }

            internal static bool IsNoCache(Location[] locs)
            {
                if (locs == null || 0 == locs.Length)
                {
                    return true;
                }
                foreach (Location loc in locs)
                {
                    if (loc != null && !loc.noCache)
                    {
                        return false;
                    }
                }
                return true;
            }

            /// <summary>
            /// True for http, https, ftp and ftps urls.
            /// </summary>
            internal static bool IsNetUrl(string url)
            {
                if (string.IsNullOrEmpty(url))
                {
                    return false;
                }
                int colon = url.IndexOf(':');
                if (colon <= 0)
                {
                    return false;
                }
                string scheme = url.Substring(0, colon).ToLowerInvariant();
                return scheme.StartsWith("http") || scheme.StartsWith("ftp");
            }

            /// <summary>
            /// True for file:// uris and rooted paths.
            /// </summary>
            internal static bool IsLocalUrl(string url)
            {
                if (string.IsNullOrEmpty(url))
                {
                    return false;
                }
                return url.StartsWith("file:", StringComparison.OrdinalIgnoreCase) || Path.IsPathRooted(url);
            }

            /// <summary>
            /// The disk path of a local url.
            /// </summary>
            internal static string ToLocalPath(string url)
            {
                if (url.StartsWith("file:", StringComparison.OrdinalIgnoreCase))
                {
                    return new Uri(url).LocalPath;
                }
                return url;
            }
        }
    }
}
