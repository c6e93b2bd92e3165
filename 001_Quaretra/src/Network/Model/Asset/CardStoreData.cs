/*
 * Holds an IStoreGameMoneyAsset card entry with KR and US product images and payment, event and
 * analytics fields.
 */
using UnityEngine;

namespace Quaretra.Network.Model.Asset {
    public class CardStoreData : IStoreGameMoneyAsset {
        public string productImageKR;
        public string productImageUS;
        public long paymentType;
        public string eventCode;
        public string analyticsData;
    }
}
