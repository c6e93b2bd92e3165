/*
 * Holds one attendance entry keyed by years, months and days, with five numbered slots, each split
 * across iconType, icon, quantity and localeName fields. Every slot field is nullable, so an
 * unused slot deserializes as nulls rather than zeros; years, months and days are plain shorts and
 * default to zero.
 */
using UnityEngine;

namespace Quaretra.Network.Model.Asset {
    public class AttendanceData : IAsset {
        public short years;
        public short months;
        public short days;
        public short? packageIcon;
        public long? iconText;
        public string iconTextColor;
        public IconType? iconType1;
        public IconType? iconType2;
        public IconType? iconType3;
        public IconType? iconType4;
        public IconType? iconType5;
        public short? icon1;
        public short? icon2;
        public short? icon3;
        public short? icon4;
        public short? icon5;
        public int? quantity1;
        public int? quantity2;
        public int? quantity3;
        public int? quantity4;
        public int? quantity5;
        public long? localeName1;
        public long? localeName2;
        public long? localeName3;
        public long? localeName4;
        public long? localeName5;
        public short? birthday;

        public long? popupMsg;
    }
}
