using Newtonsoft.Json;

namespace Quaretra.Network.Model.Entity
{
    /// <summary>
    /// Event reward progress; the JSON endAt binds to refreshAt.
    /// </summary>
    public class EventStatus //이벤트 보상 달성
    {
        public long eventID;
        public int value;//누적 일간
        public bool isTakeReward1; //1일째 보상 달성 여부
        public bool isTakeReward2;
        public bool isTakeReward3;
        public bool isTakeReward4;
        public bool isTakeReward5;
        public bool isTakeReward6;
        public bool isTakeReward7;
        [JsonProperty("endAt")]
        public long refreshAt; // 달성 수치 초기화 타임스탬프 UTC

    }
}
