using Newtonsoft.Json;

namespace Quaretra.Network.Model.Asset
{
    /// <summary>
    /// Game-money store row; the JSON key storedesc is all lowercase.
    /// </summary>
    public class RhythmPointStoreData : IStoreGameMoneyAsset
    {
        public short effect;    //이펙트 타입, 구매 이펙트 아트 에셋 Resource에서 배열된 순서 번호
        public string eventCode; //이벤트 코드
        public string productImageKR; //구매창에서 상품이미지
        public string productImageUS;
        public string analyticsData;
        [JsonProperty("storedesc")]
        public long? storeDesc; //상품설명 타이틀,
    }
}
