using System;
using System.Collections.Generic;
using Ext.String;

namespace Ext.Unity3D.Cdn
{
    public static partial class WWWFile
    {
        /// <summary>
        /// Where one data file comes from (url) and where it is installed (file path), with the
        /// version that names its content. A local url (a file:// uri or a rooted path, e.g. under
        /// Application.streamingAssetsPath) makes the path built-in: its data ships with the
        /// application and is never downloaded.
        /// </summary>
        public sealed class DownloadPath
        {
            public enum STATUS
            {
                /// <summary>Needs loading (or, for a built-in path, is ready where it ships).</summary>
                WAIT,
                /// <summary>Installed with its version.</summary>
                INSTALLED,
                /// <summary>Same file as a path checked before in the same batch.</summary>
                DUPLICATED,
                /// <summary>The url checker refused the url.</summary>
                INVALID_URL,
            }

            /// <summary>
            /// Installed versions already seen for files of paths made with shareStatus, so that
            /// repeated checks of the same file skip the disk.
            /// </summary>
            private static readonly Dictionary<string, string> SharedInstalled = new Dictionary<string, string>();

            private TYPE type;
            private string url;
            private string filePath;
            private string version;
            private readonly bool shareStatus;

            /// <summary>
            /// A path with no install target: its data is only loaded from the url.
            /// </summary>
            public DownloadPath(TYPE type, string url)
                : this(type, url, null, null, false)
            {
            }

            public DownloadPath(TYPE type, string url, string filePath, string version, bool shareStatus)
            {
                this.type = type;
                this.url = url;
                this.filePath = filePath;
                this.version = version;
                this.shareStatus = shareStatus;
            }

            public string Url() { return this.url; }

            public string FilePath() { return this.filePath; }

            public string Version() { return this.version; }

            public TYPE Type() { return this.type; }

            /// <summary>
            /// A new location list for the url (noCache without a version), so callers may edit it.
            /// </summary>
            public WWWFile.Location[] Locations()
            {
                return WWWFile.Location.CreateAuto(this.filePath, this.url, this.version);
            }

            public bool IsBuiltIn()
            {
                return WWWFile.Location.IsLocalUrl(this.url);
            }

            // The _UnsafeAccess_ members read and write the fields of a path that may be shared by
            // several data objects: a change through _UnsafeAccess_SetUrl is seen by all of them.
            public string _UnsafeAccess_Url() { return this.url; }

            public string _UnsafeAccess_FilePath() { return this.filePath; }

            public string _UnsafeAccess_Version() { return this.version; }

            public TYPE _UnsafeAccess_Type() { return this.type; }

            public WWWFile.Location[] _UnsafeAccess_Locations() { return this.Locations(); }

            public bool _UnsafeAccess_IsBuiltIn() { return this.IsBuiltIn(); }

            public void _UnsafeAccess_SetUrl(string url, string version)
            {
                this.url = url;
                this.version = version;
            }

            /// <summary>
            /// What a download batch has to do with this path. duplicationChecker collects the file
            /// paths (or urls) seen in the batch.
            /// </summary>
            public STATUS CheckStatus(Func<string, bool> urlChecker, HashSet<string> duplicationChecker)
            {
                string key = this.filePath ?? this.url ?? string.Empty;
                if (duplicationChecker != null && !duplicationChecker.Add(key))
                {
                    return STATUS.DUPLICATED;
                }
                if (this.IsBuiltIn())
                {
                    return STATUS.WAIT;
                }
                if (this.IsInstalled())
                {
                    return STATUS.INSTALLED;
                }
                if (urlChecker != null && !urlChecker(this.url))
                {
                    return STATUS.INVALID_URL;
                }
                return STATUS.WAIT;
            }

            /// <summary>
            /// True when the file is installed with this path's version.
            /// </summary>
            internal bool IsInstalled()
            {
                if (string.IsNullOrEmpty(this.filePath))
                {
                    return false;
                }
                string known;
                if (this.shareStatus && SharedInstalled.TryGetValue(this.filePath, out known) && (this.version == null || known == this.version))
                {
                    return true;
                }
                if (!WWWFile.FileExists(this.filePath, this.version))
                {
                    return false;
                }
                if (this.shareStatus)
                {
                    SharedInstalled[this.filePath] = WWWFile.ReadVersion(WWWFile.MakeVersionPath(this.filePath));
                }
                return true;
            }

            /// <summary>
            /// file:// uri of the data on disk: where it ships for a built-in path, else the installed
            /// file. Null for no path.
            /// </summary>
            public static string GetFileInstalledUri(DownloadPath path)
            {
                if (path == null)
                {
                    return null;
                }
                if (path.IsBuiltIn())
                {
                    return MakeFileUri.Rebuild(WWWFile.Location.ToLocalPath(path.url));
                }
                return MakeFileUri.Rebuild(path.filePath);
            }

            /// <summary>
            /// Forgets the installed versions seen so far (files may have changed).
            /// </summary>
            public static void ClearShared()
            {
                SharedInstalled.Clear();
            }

            internal static void OnInstalled(string filePath, string version)
            {
                if (SharedInstalled.ContainsKey(filePath))
                {
                    SharedInstalled[filePath] = version;
                }
            }
        }
    }
}
