namespace Ext.Unity3D.Cdn
{
    /// <summary>
    /// DownloadPath accessors for callers holding a path that may be null: a null path gives null
    /// (false for IsBuiltIn).
    /// </summary>
    public static class WWWFile_DownloadPathExternalInterface
    {
        public static bool IsBuiltIn(WWWFile.DownloadPath path)
        {
            return path != null && path.IsBuiltIn();
        }

        public static string FilePath(WWWFile.DownloadPath path)
        {
            return path != null ? path.FilePath() : null;
        }

        public static string Version(WWWFile.DownloadPath path)
        {
            return path != null ? path.Version() : null;
        }

        public static string Url(WWWFile.DownloadPath path)
        {
            return path != null ? path.Url() : null;
        }

        public static WWWFile.TYPE Type(WWWFile.DownloadPath path)
        {
            return path != null ? path.Type() : WWWFile.TYPE.SIMPLE;
        }

        public static WWWFile.Location[] Locations(WWWFile.DownloadPath path)
        {
            return path != null ? path.Locations() : null;
        }
    }
}
