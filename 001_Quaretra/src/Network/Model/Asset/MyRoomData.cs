using Newtonsoft.Json;

namespace Quaretra.Network.Model.Asset
{
    /// <summary>
    /// My-room item row keyed by a 64-bit code; the JSON keys are orderIndex and artistCode.
    /// </summary>
    public class MyRoomData : IAsset64, ISorted
    {
        [JsonProperty("orderIndex")]
        public short index { get; set; } //정렬 0~
        [JsonProperty("artistCode")]
        public short artist; // 물건 만든 사람 고유번호
        public short setCode; // 테마패키지 번호
        public long description; //물건 설명 스트링테이블 키
	}
}
