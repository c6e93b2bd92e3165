using Newtonsoft.Json;

namespace Quaretra.Network.Model.Asset
{
	/// <summary>
	/// Store table row that carries a visibility window; startAt and endAt in the JSON bind to the
	/// timing properties.
	/// </summary>
	public class DiamondStoreEventData : IAsset, Ext.ITiming
	{
        public short diamondStoreCode; //물건 고유번호

        [JsonProperty("startAt")]
        public long? timeStartAt { get; set; } //보이기 시작하는 시간

        [JsonProperty("endAt")]
        public long? timeEndAt { get; set; } //보이지 않게 되는 시간

        public string productImageKR; //상점에서 상품 이미지
        public string productImageUS;
        public ItemCategory paymentCategory; //결제 수단
		
        // [소모성 상품]
        // 일별 최대 구매 제한 횟수
        // 주별 최대 구매 제한 횟수
        // 월별 최대 구매 제한 횟수
        // 전체 기간 제한 다 무시하고
        // 누구나 누적 구매 제한 재화기 O, 횟수 O 지정된 재화의 지정된 양만큼 어느정도의 횟수가 지나고 나면 총 구매횟수를 보여줌
        public short buyCount;

        public string analyticsData;


	}
}
