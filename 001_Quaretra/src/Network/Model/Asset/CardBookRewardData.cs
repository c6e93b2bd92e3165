/*
 * Holds one card-book reward entry, renaming icon to rewardIcon and rewardQuantity to quantity;
 * level and heartValue bind by name.
 */
using Newtonsoft.Json;
using UnityEngine;

namespace Quaretra.Network.Model.Asset {
    public class CardBookRewardData : IAsset, IProduct {
        [JsonProperty ("icon")]
        public short rewardIcon { get; set; }
        public long item { get; set; }
        public long itemName { get; set; }
        [JsonProperty ("rewardQuantity")]
        public int quantity { get; set; }
        public short level;
        public long heartValue;
    }
}
