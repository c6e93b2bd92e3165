/*
 * Holds one comeback attendance entry: day number, icon, quantity, its text color and a locale id,
 * all bound by field name.
 */
using UnityEngine;

namespace Quaretra.Network.Model.Asset {
    public class ComebackAttendanceData : IAsset {
        public short days;
        public short icon;
        public int quantity;
        public string quantityTextColor;
        public long localeName;
    }
}
