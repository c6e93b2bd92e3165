using Newtonsoft.Json;

namespace Quaretra.Network.Model.Entity
{
    /// <summary>
    /// Notice, sorted and timed the same way as News, with UTC timestamps.
    /// </summary>
    public class Notice : ISorted, Ext.ITiming
    {
        public short code;
        public Language targetLanguage;
        [JsonProperty("orderIndex")]
        public short index { get; set; } //공지의 정렬
        public string imageUrl; // 이미지 URL 링크
        [JsonProperty("startAt")]
        public long? timeStartAt { get; set; } //공지 노출 시작일 UTC
        [JsonProperty("endAt")]
        public long? timeEndAt { get; set; } //공지 노출 종료일 UTC
        public string clickUrl; //버튼을 누르면 전송하는 주소
        public string btnImage; // 버튼 이미지 링크
    }
}
