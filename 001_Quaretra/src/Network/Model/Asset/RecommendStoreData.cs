using Newtonsoft.Json;

namespace Quaretra.Network.Model.Asset
{
    /// <summary>
    /// Real-money store row.
    /// </summary>
    public class RecommendStoreData : IStoreRealMoneyAsset //단기간 구매후 정지 결정, 기한제한, 소모성 감안
    {
        public long paymentType;
		public short productGroup;
        public long productName; //상품명
        public long description;
        public string packageItem;
        public bool isPayCash;
        public bool isMembership; // 맴버십 전용 아이템이냐?
        public ItemSellType sellType; //판매 타입
        /// <summary>
        /// A null totalStock means the stock has no limit.
        /// </summary>
        public long? totalStock; //상품별 전체재고 재화타입 onetime(소모성), permanent (영구)
        public short buyCount; //개인별 상품별 구매 제한 값
        // 일별 최대 구매 제한 횟수
        // 주별 최대 구매 제한 횟수
        // 월별 최대 구매 제한 횟수
        // 전체 기간 제한 다 무시하고 누구나 구매 횟수 제한 (totalstock == null 무한재고, totalstock > -1 유한재고)

        public string currencyCode;
        public string productImageKR; //상점에서 나타나는 상품 이미지
        public string productImageUS;
        public string productSmallImageKR;
        public string productSmallImageUS;
        public string analyticsData;

        /// <summary>
        /// Price kept as a double for analytics.
        /// </summary>
        public double analyticsPrice; 
    }
}
