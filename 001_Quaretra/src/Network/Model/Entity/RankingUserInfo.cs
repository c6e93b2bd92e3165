/*
 * UserEntity extended with a score and a rank for ranking lists.
 */
using Newtonsoft.Json;

namespace Quaretra.Network.Model.Entity
{
    public class RankingUserInfo : UserEntity
    {
        public RankingUserInfo() {}

        public int score { get; set;}
        public int rank { get; set;}
    }
}
