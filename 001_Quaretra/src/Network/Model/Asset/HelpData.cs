using Newtonsoft.Json;

namespace Quaretra.Network.Model.Asset
{
    /// <summary>
    /// Help entry; orderIndex in the JSON binds to index for sorting.
    /// </summary>
    public class HelpData : IAsset, ISorted
	{
        [JsonProperty("orderIndex")]
        public short index { get; set; }
        /// <summary>
        /// Tab group used to collect entries under one tab.
        /// </summary>
        public short group; //해당 탭의 그룹네임 설명.  n번 저장해놓고 활용
        public long groupName;
        public long tabTitle; //각 도움말에 맨 위에 출력되는 uiValue테이블 연결 key 값
        public long contentTitle; // 글 맨 아래에 출력되는 관련 도움말 uiValue테이블 연결 key 값
        public string contentsKR; //도움말 내용
        public string contentsUS;
	}
}
