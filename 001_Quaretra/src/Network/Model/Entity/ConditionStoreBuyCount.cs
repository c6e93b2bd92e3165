/*
 * Per-product purchase tally, where the JSON key count fills buyCount and code maps by name.
 */
using Newtonsoft.Json;

namespace Quaretra.Network.Model.Entity
{
    public class ConditionStoreBuyCount
    {
        public short code; // 상품 코드
        [JsonProperty("count")]
        public long buyCount; // 구매 횟수
    }
}
