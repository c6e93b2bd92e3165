/*
 * Most-played song entry, where the JSON key target fills musicCode.
 */
using Newtonsoft.Json;

namespace Quaretra.Network.Model.Entity
{
    public class MostPlay
    {
        [JsonProperty("target")]
        public int musicCode; // 곡 코드
        public int count; //횟수
    }
}
