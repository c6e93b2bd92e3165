/*
 * Weekly league result holding leagueClass and updateClass, the granted RecentProvide rewards, and
 * rankInfo rows. Each row is a UserEntity with a totalScore and an updatedAt that satisfies
 * IUpdatedAt.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace Quaretra.Network.Model.Entity
{
    public class LeagueWeeklyReward
    {
        public LeagueWeeklyClass leagueClass;
        public LeagueWeeklyClass updateClass; // 갱신된 리그 단계
        public List<RecentProvide> reward;
        [JsonProperty("rankInfo")]
        public Ranking[] ranking; //랭킹 집계의 shortcut

        public class Ranking : UserEntity, IUpdatedAt
		{
			public int totalScore;
			[JsonProperty("updatedAt")]
			public long updatedAt { get; set; }
		}
    }
}
