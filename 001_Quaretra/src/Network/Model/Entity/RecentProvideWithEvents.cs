using System.Collections.Generic;

namespace Quaretra.Network.Model.Entity
{
	/// <summary>
	/// Rewards plus the codes of the events that granted them.
	/// </summary>
	public class RecentProvideWithEvents
	{
        public short[] effectedEvent; // 보상을 지급 완료한 이벤트 코드 리스트
        public List<RecentProvide> recentProvidedList; // 최근 보상 내역
    }
}
