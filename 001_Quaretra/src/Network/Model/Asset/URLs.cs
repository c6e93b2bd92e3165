
/*
 * IAsset64 record describing a remote file: url, version, size, a modifiedAt string and an isExist
 * flag.
 */
namespace Quaretra.Network.Model.Asset
{
    public class URLs : IAsset64
    {
        public string url;
        public string version;
        public long size;
        public string modifiedAt;
        public bool isExist;
    }
}
