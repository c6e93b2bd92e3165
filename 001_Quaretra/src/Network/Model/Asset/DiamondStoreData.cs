/*
 * Holds an IStoreRealMoneyAsset diamond entry: an effect code, a currency code, KR and US images,
 * and an analytics name and price.
 */
using UnityEngine;

namespace Quaretra.Network.Model.Asset {
    public class DiamondStoreData : IStoreRealMoneyAsset {
        public short effect;
        public string currencyCode;
        public string productImageKR;
        public string productImageUS;
        public string analyticsData;
        public double analyticsPrice;
    }
}
