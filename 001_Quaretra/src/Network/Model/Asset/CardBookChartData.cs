/*
 * Holds a sortable chart entry: orderIndex fills index, next to two image paths.
 */
using Newtonsoft.Json;
using UnityEngine;

namespace Quaretra.Network.Model.Asset {
    public class CardBookChartData : IAsset, ISorted {
        [JsonProperty ("orderIndex")]
        public short index { get; set; }
        public string cardAlbumArtistImage;
        public string cardAlbumNameImage;
    }
}
