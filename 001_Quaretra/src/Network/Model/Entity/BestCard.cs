using Newtonsoft.Json;

namespace Quaretra.Network.Model.Entity
{
    /// <summary>
    /// Wraps a card sent under the JSON key target.
    /// </summary>
    public class BestCard   //유저 베스트 카드
    {
        [JsonProperty("target")]
        public CardEntity card { get; set; } //카드
    }
}
