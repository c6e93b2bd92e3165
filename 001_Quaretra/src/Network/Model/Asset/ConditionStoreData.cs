/*
 * Holds an IStoreRealMoneyAsset entry shown under conditions given by printSight, actionType,
 * dayCount and actionCount, together with limit fields, images and analytics values.
 */
using Newtonsoft.Json;
using UnityEngine;

namespace Quaretra.Network.Model.Asset {
    public class ConditionStoreData : IStoreRealMoneyAsset {

        /// <summary>
        /// The JSON key name fills popupSubject, which is a long rather than text.
        /// </summary>
        [JsonProperty ("name")]
        public long popupSubject { get; set; }
        [JsonProperty ("storeDescription")]
        public long storeDescription { get; set; }
        [JsonProperty ("productDescription")]
        public long productDescription { get; set; }
        public PrintSight printSight;
        public ActionType actionType;
        public short dayCount;
        /// <summary>
        /// actionCount is read from actionValue; missing numeric fields default to zero and a
        /// missing isLimited defaults to false.
        /// </summary>
        [JsonProperty ("actionValue")]
        public short actionCount;
        public short limitedDay;
        public short limitedCount;
        public bool isLimited;

        public string currencyCode;
        public string productImageKR;
        public string productImageUS;
        public string analyticsData;
        public double analyticsPrice;
    }
}
