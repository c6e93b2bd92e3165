/*
 * Holds an IStoreRealMoneyAsset comeback entry with a purchase limit, a currency code, KR and US
 * images, and an analytics name and price.
 */
using Newtonsoft.Json;
using UnityEngine;

namespace Quaretra.Network.Model.Asset {
    public class ComebackUserStoreData : IStoreRealMoneyAsset {
        /// <summary>
        /// Bound from productDescription; it is a long, so a missing key leaves zero.
        /// </summary>
        [JsonProperty ("productDescription")]
        public long productDescription { get; set; }
        public short limitedCount;
        public string currencyCode;
        public string productImageKR;
        public string productImageUS;
        public string analyticsData;
        public double analyticsPrice;
    }
}
