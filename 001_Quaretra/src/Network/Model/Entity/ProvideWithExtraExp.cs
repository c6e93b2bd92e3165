using System.Collections.Generic;

namespace Quaretra.Network.Model.Entity
{
    /// <summary>
    /// Rewards plus any extra exp they granted.
    /// </summary>
    public class ProvideWithExtraExp
    {
        public List<RecentProvide> reward;	// 최근 보상 내역
        public int extraExp;				// 보상 사용으로 인해 추가된 경험치
    }
}
