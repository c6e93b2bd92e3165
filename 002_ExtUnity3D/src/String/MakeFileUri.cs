namespace Ext.String
{
    /// <summary>
    /// Makes a local path usable where a URI is expected.
    /// </summary>
    public static class MakeFileUri
    {
        /// <summary>
        /// A text that already has a scheme ("file://", "jar:file://", "http://", ...) is kept;
        /// a local path becomes a file URI with forward slashes, e.g. "/data/a.bytes" ->
        /// "file:///data/a.bytes" and "C:\data\a.bytes" -> "file:///C:/data/a.bytes".
        /// </summary>
        public static string Rebuild(string path)
        {
            if (string.IsNullOrEmpty(path) || path.Contains("://"))
            {
                return path;
            }
            string slashed = path.Replace('\\', '/');
            return slashed.StartsWith("/") ? "file://" + slashed : "file:///" + slashed;
        }
    }
}
