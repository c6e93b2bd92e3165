/*
 * Holds an IStoreGameMoneyAsset entry for inventory expansion, with KR and US image variants, an
 * expand count, a payment type, and event and analytics strings.
 */
using UnityEngine;

namespace Quaretra.Network.Model.Asset {
    public class CardInvenExpandStoreData : IStoreGameMoneyAsset {
        public string productImageKR;
        public string productImageUS;
        public string productSmallImageKR;
        public string productSmallImageUS;
        public int currentExpandCount;
        public long paymentType;
        public string eventCode;
        public string analyticsData;
    }
}
