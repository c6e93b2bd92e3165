using Newtonsoft.Json;

namespace Quaretra.Network.Model.Asset
{
    /// <summary>
    /// Song row; orderIndex binds to index, and startAt and endAt bind to the opening window.
    /// </summary>
    public class MusicData : IAsset, ISorted, Ext.ITiming
    {
        [JsonProperty("orderIndex")]
        public short index { get; set; } //곡리스트에서 몇번째에 나타날 것인가?
        public bool isLocked; //구매여부
        [JsonProperty("startAt")]
        public long? timeStartAt { get; set; } //곡이 열리는 시간
        [JsonProperty("endAt")]
        public long? timeEndAt { get; set; } //곡이 닫히는 시간
        public long localeName; //곡 명 번역 키
        /// <summary>
        /// The JSON key is albumCode.
        /// </summary>
        [JsonProperty("albumCode")]
        public short album; //앨범 명
        public string previewSound; //미리듣기 사운드
        public string sound; //본 사운드
        public string image; //큰 이미지
        public string seqEasy; //이지 시퀀스
        public string seqNormal; //노말 시퀀스
        public string seqHard; //하드 시퀀스
        /// <summary>
        /// Note counts and headphone costs go by difficulty, one field each for easy, normal and
        /// hard.
        /// </summary>
        public short easyPatternCount; //시퀀스 총 노트수
        public short normalPatternCount;
        public short hardPatternCount;
        public short easyHeadphone; //해금시 필요 참가권
        public short normalHeadphone;
        public short hardHeadphone;
        /// <summary>
        /// Star thresholds are the most Max-line misses still allowed for each star grade.
        /// </summary>
        public double oneStarMaxMiss; //별 1개 등급일 때 최대 Max라인 미스 수
        public double twoStarMaxMiss; //별 2개 등급일 때 최대 Max라인 미스 수
        public double threeStarMaxMiss; // 별 3개 등급일 때 최대 Max라인 미스 수
        public bool highQuality; //True면 고화질, false면 일반화질
        public string analyticsData;
		public bool isMultiTempo; //템포가 여러 단계로 변하는지
	}
}
