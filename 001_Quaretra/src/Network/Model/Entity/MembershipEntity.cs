
namespace Quaretra.Network.Model.Entity
{
    /// <summary>
    /// Membership state for one product group.
    /// </summary>
    public class MembershipEntity
    {
        public short code; //맴버십 코드
        public short productGroup; //상품 그룹
        public int totalCount;
        public long lastUpdate; //마지막 재감지 시점
    }
}
