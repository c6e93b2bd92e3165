using Newtonsoft.Json;

namespace Quaretra.Network.Model.Entity
{
    /// <summary>
    /// Short notice with a display window; the JSON keys are startAt and endAt.
    /// </summary>
    public class SimpleNotice : Ext.ITiming
    {
        public short code; // 이벤트 코드
        public string commentKR; // 간단한 멘트
        public string commentEN; //간단한 멘트

        public short intervalTime; // 공지 갱신 시간

        public bool isEnable; // 활성/비활성
        [JsonProperty("startAt")]
        public long? timeStartAt { get; set; } // 공지 시작 시간 타임스탬프
        [JsonProperty("endAt")]
        public long? timeEndAt { get; set; } // 공지 종료 시간 타임스탬프
    }
}
