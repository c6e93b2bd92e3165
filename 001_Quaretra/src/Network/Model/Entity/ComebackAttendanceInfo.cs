using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Quaretra.Network.Model.Entity
{
    /// <summary>
    /// Comeback attendance state with the per-store purchase counts.
    /// </summary>
    public class ComebackAttendanceInfo
    {
        [JsonProperty("todayAttendance")]
        public short comebackDay;
        [JsonProperty("rewardCount")]
        public short rewardedDay;
        [JsonProperty("store")]
        public List<ComebackUserStoreBuyCount> buyCount; //유저가 상점에서 몇번 샀는지 카운트 정보
    }

    /// <summary>
    /// One store purchase count; the JSON keys are storeCode and count.
    /// </summary>
    public class ComebackUserStoreBuyCount //상점 구매 횟수 카운트
    {
        [JsonProperty("storeCode")]
        public short code; //상품 코드
        [JsonProperty("count")]
        public long buyCount; // 구매 횟수
    }
    /// <summary>
    /// Flags for seven reward days, plus an end timestamp.
    /// </summary>
    public class ComebackStatus   //복귀 보상 달성 여부
    {
        public short comebackAttendanceID; //컴백 보상 이벤트 ID
        public bool isTakeReward1;//첫째날 달성 여부
        public bool isTakeReward2;
        public bool isTakeReward3;
        public bool isTakeReward4;
        public bool isTakeReward5;
        public bool isTakeReward6;
        public bool isTakeReward7;
        public long endAt; // 종료 타임스탬프
    }
}
