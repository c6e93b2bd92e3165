using Newtonsoft.Json;

namespace Quaretra.Network.Model.Asset
{
    /// <summary>
    /// User level row; it is also a product, so the level-up reward rides in item and quantity.
    /// </summary>
    public class UserLevelData : IAsset,IProduct
	{

        public int exp; // 해당 단계에 필요한 exp
        /// <summary>
        /// expAccrue is the total exp needed across all levels up to this one, while exp is for
        /// this step alone.
        /// </summary>
        public int expAccrue; // 누적 필요 exp
        public short headphoneMax; // 한 단계의 최대 참가권량
		/// <summary>
		/// The JSON key dailyMissionCount binds to scheduleMax.
		/// </summary>
		[JsonProperty("dailyMissionCount")]
		public short scheduleMax; // 하루 스게줄 지정 수
        public short inventoryMax; // 한 단계의 최대 카드 보유량
        public short starType; // 업그레이드 별 종류
        /// <summary>
        /// Three mission slots; missionN pairs with missionValueN and missionNameN.
        /// </summary>
        public short mission1; // 미션1
        public short mission2; // 미션2
        public short mission3; // 미션3
        public int missionValue1; // 미션1 수치
        public int missionValue2; // 미션2 수치
        public int missionValue3; // 미션3 수치
        public long missionName1; // 미션1 번역키
        public long missionName2; // 미션2 번역키
        public long missionName3; // 미션3 번역키
        public long missionPaymentType; // 레벨업 결재 수단
        public int missionPrice; // 레벨업 금액
        public long titleLocale; // 레벨 별 타이틀 표시 멘트 번역코드

        [JsonProperty("icon")]
        public short rewardIcon { get; set; }
        public long item {
            get;
            set;
        }

        public long itemName {
            get;
            set;
        }
        [JsonProperty("rewardQuantity")]
        public int quantity {
            get;
            set;
        }
	}
}
