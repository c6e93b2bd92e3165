using Newtonsoft.Json;

namespace Quaretra.Network.Model.Entity
{
    /// <summary>
    /// News item, sorted by orderIndex and shown inside the startAt to endAt window.
    /// </summary>
    public class News : ISorted, Ext.ITiming
    {
        public long objectID;
        public Language targetLanguage;
        [JsonProperty("orderIndex")]
        public short index { get; set; } // 뉴스의 정렬 순서
        public string image; // 이미지 링크
        [JsonProperty("startAt")]
        public long? timeStartAt { get; set; } //노출시작일
        [JsonProperty("endAt")]
        public long? timeEndAt { get; set; } //노출종료일
        public string uri; // 보내는 URL 링크
    }
}
