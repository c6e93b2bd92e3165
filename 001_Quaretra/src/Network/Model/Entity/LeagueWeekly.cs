using Newtonsoft.Json;

namespace Quaretra.Network.Model.Entity
{
    /// <summary>
    /// Weekly league state and its ranking list.
    /// </summary>
    public class LeagueWeekly
    {
        public LeagueWeeklyClass leagueClass; // 유저의 리그 단계 
        public long endAt; // 리그가 끝나는 시간
        public LeagueWeeklyRanking[] ranking; //리그에서 나의 순위를 포함한 리그 참가자 순위 데이터
    }
}
