using Newtonsoft.Json;

namespace Quaretra.Network.Model.Entity
{
    /// <summary>
    /// Purchase event progress for one reward box.
    /// </summary>
    public class PurchaseEventStatus //구매 이벤트 보상
    {
        public short code; // 보상 상자 코드
        public short count;	// 구매 누적 횟수
    }
}
