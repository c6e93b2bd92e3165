/*
 * Holds the numbers for one card grade: three double range values, a level cap, a price, a rate
 * and three AP amounts.
 */
using UnityEngine;

namespace Quaretra.Network.Model.Asset {
    public class CardGradeData : IAsset {
        public double gradeValue;
        public double minGradeValue;
        public double maxGradeValue;

        public short maxLevel;
        public int upgradePrice;
        public short rareRate;
        public int normalAP;
        public int prizmAP;
        public int signAP;
    }
}
