using Newtonsoft.Json;

namespace Quaretra.Network.Model.Asset
{
    /// <summary>
    /// Weekly league reward row with a visibility window.
    /// </summary>
    public class LeagueWeeklyRewardData : IAsset, Ext.ITiming
    {
        public short leagueClass; // 리그 C, B, A, S, R 5, 4, 3, 2, 1 SS, S, A, B, C, D, E
        public int grade;

        [JsonProperty("startAt")]
        public long? timeStartAt { get; set; } //보이기 시작하는 시간

        [JsonProperty("endAt")]
        public long? timeEndAt { get; set; } //보이지 않게 되는 시간
        /// <summary>
        /// Reward kind, with up to three icon and count pairs.
        /// </summary>
        public string item; //리그에 따라 받는 보상의 종류
        public short icon1; //각 보상에 대한 아이콘
        public short icon2;
        public short icon3;
        /// <summary>
        /// Each rewardCountN pairs with iconN of the same number.
        /// </summary>
        public int rewardCount1; //각 보상의 갯수
        public int rewardCount2;
        public int rewardCount3;
    }
}
