using System.Collections.Generic;

namespace Quaretra.Network.Model.Entity
{
    /// <summary>
    /// Result of using a ticket: the granted rewards and the tickets left.
    /// </summary>
    public class PlayGotcha
    {
        public List<RecentProvide> receiveItem;	// 참가권을 사용한 후 인벤토리에 지급된 보상 목록
        public int ticketCount;					// 참가권 잔여 수량
    }

}
