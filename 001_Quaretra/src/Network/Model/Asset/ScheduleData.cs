using Newtonsoft.Json;

namespace Quaretra.Network.Model.Asset
{
    /// <summary>
    /// Schedule row that also acts as a product: item, itemName and rewardQuantity carry the
    /// reward.
    /// </summary>
    public class ScheduleData : IAsset, ISorted,IProduct
    {
        public long titleLocale; //스케줄 타이틀 명 번역키
        public long descLocale; //스케줄 설명 번역키
        /// <summary>
        /// The JSON icon binds to rewardIcon.
        /// </summary>
        [JsonProperty("icon")] // 항목에 대한 아이콘
        public short rewardIcon { get; set; }
        public short type;//컨디션 종류 0~
        public short conditionCode;//구체적 컨디션 상황
        /// <summary>
        /// Only one required value per row.
        /// </summary>
        public short value;//다를 때 요구수치 100회 클리어등 값은 1개만 수용
        public int exp; 
        [JsonProperty("orderIndex")]
        public short index { get; set; } //순서 0~
        public string uri;//바로이동
        public short iconType; //0,1,2 버튼에 달 ICon S, M, L


        public long item //9.27 이중 보상을 처리하기 위해.
        {
            get;
            set;
        }

        public long itemName //9.27 이중보상을 처리하기 위해.
        {
            get;
            set;
        }
        /// <summary>
        /// The JSON key rewardQuantity binds to quantity.
        /// </summary>
        [JsonProperty("rewardQuantity")]//9.27 이중보상을 처리하기 위해
        public int quantity //9.27 이중보상을 처리하기 위해
        {
            get;
            set;
        }
    }
}
