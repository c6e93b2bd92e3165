using Newtonsoft.Json;

namespace Quaretra.Network.Model.Entity
{
    /// <summary>
    /// GM event; the JSON key is spelled starAt, not startAt, and it must stay that way to bind.
    /// </summary>
    public class GameEventInfo : Ext.ITiming
    {
        public long code { get; set; } //GM 이벤트 관련 코드
        [JsonProperty("starAt")]
        public long? timeStartAt { get; set; }
        [JsonProperty("endAt")]
        public long? timeEndAt { get; set; }
        public int type { get; set; } // 종류
        public bool isEnable { get; set; } //활성 비활성
        public int value { get; set; } //보상 재화의 수
    }
}
