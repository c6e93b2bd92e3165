using System.IO;
using System.IO.Compression;
using System.Text;

/// <summary>
/// gzip (RFC 1952) for data files. Declared outside any namespace: its callers import none of the
/// framework's IO namespaces.
/// </summary>
public static class GZipCompressor
{
    /// <summary>
    /// Unpacks gzip data and reads it as UTF-8 text into result. Throws on data that is not gzip.
    /// </summary>
    public static void Decompress(byte[] data, ref string result)
    {
        using (MemoryStream input = new MemoryStream(data))
        using (GZipStream gzip = new GZipStream(input, CompressionMode.Decompress))
        using (StreamReader reader = new StreamReader(gzip, Encoding.UTF8))
        {
            result = reader.ReadToEnd();
        }
    }
}
