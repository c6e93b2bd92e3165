/*
 * Purchase tally per recommended product: the JSON key recommendStoreCode fills code and buyCnt
 * fills buyCount.
 */
using Newtonsoft.Json;

namespace Quaretra.Network.Model.Entity
{
    public class RecommendBuyCount
    {
        [JsonProperty("recommendStoreCode")]
        public short code;  // 상품 코드
        [JsonProperty("buyCnt")]
        public long buyCount; // 구매 횟수
    }
}
