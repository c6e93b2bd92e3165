/*
 * UserEntity extended with a score for hall of fame listings.
 */
using Newtonsoft.Json;

namespace Quaretra.Network.Model.Entity
{
	public class HallOfFameUserInfo : UserEntity
	{
        public HallOfFameUserInfo() {}

        public int score { get; set;}
	}
}
