/*
 * Membership asset giving a day count, a packageItem string, an icon and three reward icons.
 * JsonProperty maps each rewardIcon property to the JSON key of the same name.
 */
using Newtonsoft.Json;

namespace Quaretra.Network.Model.Asset
{
    public class MembershipData : IAsset
    {
        public short days; //맴버십 일수
        public string packageItem; //꾸러미 보상
        public short icon; //아이콘
        [JsonProperty("rewardIcon1")]
        public short rewardIcon1 { get; set; }
        [JsonProperty("rewardIcon2")]
        public short rewardIcon2 { get; set; }
        [JsonProperty("rewardIcon3")]
        public short rewardIcon3 { get; set; }
    }
}
