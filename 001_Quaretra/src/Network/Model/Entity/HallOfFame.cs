/*
 * Hall of fame snapshot: the JSON rank array fills hallOfFameInfo, alongside an endTime.
 */
using Newtonsoft.Json;

namespace Quaretra.Network.Model.Entity
{
    public class HallOfFame
    {
        [JsonProperty("rank")]
        public HallOfFameInfo[] hallOfFameInfo;
        
        public long endTime;
    }
}
