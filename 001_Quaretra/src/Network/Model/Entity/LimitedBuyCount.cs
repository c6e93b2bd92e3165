using Newtonsoft.Json;

namespace Quaretra.Network.Model.Entity
{
    /// <summary>
    /// Remaining limited purchases; the JSON keys are storeCode and remainCount.
    /// </summary>
    public class LimitedBuyCount //상점 한정 구매 횟수
    {
        [JsonProperty("storeCode")]
        public short code; // 상품 코드
        [JsonProperty("remainCount")]
        public long remainingCount; //남은 구매 횟수
    }
}
