using Newtonsoft.Json;

namespace Quaretra.Network.Model.Entity
{
    /// <summary>
    /// Collect-event state; the JSON names differ from the field names.
    /// </summary>
    public class CollectEventInfo
    {
        /// <summary>
        /// Null when the box has never been opened.
        /// </summary>
        [JsonProperty("premiumCreatedAt")]
        public long? premiumBoxLastOpenTime { get; set; } //마지막으로 연    게임 날짜 타임스탬프
        [JsonProperty("premiumTodayCount")]
        public int premiumBoxOpenCount { get; set; } //마지막으로 연    게임 날짜에 게임을 연 횟수
        [JsonProperty("ticketCount")]
        public int itemHaveCount; // 현재 가진 참가권 수치
    }
}
