/*
 * Holds the card numbers for one grade and level pairing.
 */
using UnityEngine;

namespace Quaretra.Network.Model.Asset {
    public class CardBalanceData : IAsset {
        public CardGrade grade;
        public short level;
        public short energy;
        public short score;
        /// <summary>
        /// The JSON keys prizmScore and signScore fill prismScore and signPrismScore; the other
        /// fields bind by name.
        /// </summary>
        [Newtonsoft.Json.JsonProperty ("prizmScore")]
        public short prismScore;
        [Newtonsoft.Json.JsonProperty ("signScore")]
        public short signPrismScore;
        public int cardExp;
        public int cardAccrueExp;
        public int materialExp;
        public int materialPrice;
        public int sellPrice;
    }
}
