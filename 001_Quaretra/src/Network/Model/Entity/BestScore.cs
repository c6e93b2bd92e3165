/*
 * Best score per song: the JSON key target fills musicCode and count fills score.
 */
using Newtonsoft.Json;

namespace Quaretra.Network.Model.Entity
{
    public class BestScore
    {
        [JsonProperty("target")]
        public int musicCode; //곡 코드
        [JsonProperty("count")]
        public int score; //득점
    }
}
