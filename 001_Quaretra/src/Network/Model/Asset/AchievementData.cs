/*
 * Binds one achievement record from JSON. The attributes rename keys: orderIndex fills index, icon
 * fills rewardIcon and rewardQuantity fills quantity; the other fields bind by their own names.
 */
using Newtonsoft.Json;
using UnityEngine;

namespace Quaretra.Network.Model.Asset {
    public class AchievementData : IAsset64, ISorted, IProduct, Ext.ITiming {
        [JsonProperty ("icon")]
        public short rewardIcon { get; set; }
        [JsonProperty ("orderIndex")]
        public short index { get; set; }
        public long item { get; set; }
        public long itemName { get; set; }
        [JsonProperty ("rewardQuantity")]
        public int quantity { get; set; }
        public long titleLocale;
        public long descLocale;
        public short type;
        public short achievementIndex;
        public short localeType;
        public short achievementLink;
        public short conditionCode;
        public long value;
        /// <summary>
        /// These are nullable, so a missing or null startAt or endAt leaves them null instead of
        /// zero.
        /// </summary>
        [JsonProperty ("startAt")]
        public long? timeStartAt { get; set; }
        [JsonProperty ("endAt")]
        public long? timeEndAt { get; set; }
    }
}
