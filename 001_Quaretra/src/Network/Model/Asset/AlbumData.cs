/*
 * Holds one album record deserialized by Newtonsoft: imageIcon maps to icon, orderIndex maps to
 * index, and unmarked fields bind by their own names.
 */
using Newtonsoft.Json;
using UnityEngine;

namespace Quaretra.Network.Model.Asset {
    public class AlbumData : IAsset, ISorted, Ext.ITiming {
        [JsonProperty ("imageIcon")]
        public string icon { get; set; }
        [JsonProperty ("orderIndex")]
        public short index { get; set; }
        public long categoryName;
        public long localeName;
        public short equipableSlot;
        public long releaseAt;

        /// <summary>
        /// The display window comes from displayStartAt and displayEndAt, separate from releaseAt,
        /// and either end may be null.
        /// </summary>
        [JsonProperty ("displayStartAt")]
        public long? timeStartAt { get; set; }
        [JsonProperty ("displayEndAt")]
        public long? timeEndAt { get; set; }

        public string imageSmall;
        public string imageLarge;
        public string analyticsData;

    }
}
