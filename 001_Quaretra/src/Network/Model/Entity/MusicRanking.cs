/*
 * Song ranking snapshot: the JSON rank array fills rankingUserInfo, alongside an endTime.
 */
using Newtonsoft.Json;

namespace Quaretra.Network.Model.Entity
{
    public class MusicRanking
    {
        [JsonProperty("rank")]
        public RankingUserInfo[] rankingUserInfo;
        public long endTime;
    }
}
