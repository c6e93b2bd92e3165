/*
 * Holds one artist record: orderIndex feeds index, and every other member binds to a JSON key of
 * its own name, mostly locale ids and image paths.
 */
using UnityEngine;
using Newtonsoft.Json;

namespace Quaretra.Network.Model.Asset {
    public class ArtistData : IAsset, ISorted {
        [JsonProperty ("orderIndex")]
        public short index { get; set; }
        public long localeName;
        public long realName;
        public long birthday;
        public long bloodType;
        public short height;
        public short weight;

        public string emptyImage;
        public string nameImage;
        public string nameStrokeImage;
        public string nameCardSignImage;
        public string nameCardNameImage;
        public string bestArtistImage;
        public string tutorialArtistImage;
        public string analyticsData;
        public string cardAlbumArtistImage;
        public string cardAlbumNameImage;
        public string ingameArtistImage;
        public string lobbyWeeklyArtistImage;

        public short chartCode;
        /// <summary>
        /// A nullable enum, so a missing or null position stays null, while the numeric fields
        /// above default to zero when absent.
        /// </summary>
        public PositionType? position;
    }
}
