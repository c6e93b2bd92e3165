/*
 * Holds one collect event: locale ids, three open values with cooldowns for the first two, a max
 * count, and two images.
 */
using Newtonsoft.Json;

namespace Quaretra.Network.Model.Asset {
    public class CollectEventData : IAsset64, Ext.ITiming {
        public long itemLocale;
        public long titleLocale;
        public long descLocale1;
        public long descLocale2;
        public int openItemValue1;
        public short openItemCooltime1;
        public int openItemValue2;
        public short openItemCooltime2;
        public int openItemValue3;
        public int openItemMaxcount;
        public string eventItemImage;
        public string eventBgImage;

        [JsonProperty ("eventStartAt")]
        public long? timeStartAt { get; set; }
        /// <summary>
        /// The keys cross over: eventEndAt fills timeGetItemEndAt while eventItemEndAt fills
        /// timeEndAt, so timeEndAt holds the item end time. All three are null when absent.
        /// </summary>
        [JsonProperty ("eventEndAt")]
        public long? timeGetItemEndAt { get; set; }
        [JsonProperty ("eventItemEndAt")]
        public long? timeEndAt { get; set; }

    }
}
