using UnityEngine;

namespace Quaretra
{
    /// <summary>
    /// The default is BEFORE_PAYMENT (0). BEFORE_AD has the highest value, 4, above COMPLETE.
    /// </summary>
    public enum ScheduleStatus
    {
        BEFORE_PAYMENT,      // 결제 전
        PROGRESS,            // 진행 중
        BEFORE_REWARD,       // 보상 수령 전
        COMPLETE,            // 일정 완료
        BEFORE_AD,           // 추가 보상 광고 시청 전
    };
}
