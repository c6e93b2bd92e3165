/*
 * Holds one background image per group, with startAt and endAt read into nullable timing
 * properties.
 */
using Newtonsoft.Json;
using UnityEngine;

namespace Quaretra.Network.Model.Asset {
    public class BackgroundData : IAsset, Ext.ITiming {
        public short group;
        public string image;

        [JsonProperty ("startAt")]
        public long? timeStartAt { get; set; }
        [JsonProperty ("endAt")]
        public long? timeEndAt { get; set; }
    }
}
