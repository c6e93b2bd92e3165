/*
 * Holds one card definition: albumID and artistID fill the short fields album and artist.
 */
using Newtonsoft.Json;
using UnityEngine;

namespace Quaretra.Network.Model.Asset {
    public class CardData : IAsset, Ext.ITiming {
        public CardType type;
        [JsonProperty ("albumID")]
        public short album;
        public short theme;
        public short themeTypeLarge;
        public short themeTypeSmall;
        public short prism;
        public short badge;
        [JsonProperty ("artistID")]
        public short artist;
        public short limited;
        public string cardImageSmall;
        public string cardImageLarge;

        /// <summary>
        /// The nullable timing pair is read from sellStartAt and sellEndAt, so a card with no sell
        /// dates deserializes with both left null.
        /// </summary>
        [JsonProperty ("sellStartAt")]
        public long? timeStartAt { get; set; }
        [JsonProperty ("sellEndAt")]
        public long? timeEndAt { get; set; }
    }
}
