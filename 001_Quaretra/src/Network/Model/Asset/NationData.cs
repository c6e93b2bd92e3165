/*
 * Nation asset with a name key, where nationImage is read from the JSON key flagImage.
 */
using Newtonsoft.Json;

namespace Quaretra.Network.Model.Asset
{
    public class NationData : IAsset
    {
        public long name;
        [JsonProperty("flagImage")]
        public string nationImage { get; set; }
    }
}
