/*
 * Hall of fame entry pairing a music code with a RankingUserInfo user.
 */
using Newtonsoft.Json;

namespace Quaretra.Network.Model.Entity
{
    public class HallOfFameInfo
    {
        public HallOfFameInfo() {}

        public int music { get; set;}

        public RankingUserInfo user{ get; set; }
    }
}
