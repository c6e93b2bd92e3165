/*
 * Holds one consecutive-attendance entry, reading the JSON key year into the field years; the
 * other fields bind by name.
 */
using Newtonsoft.Json;
using UnityEngine;

namespace Quaretra.Network.Model.Asset {
    public class AttendanceConsecutiveData : IAsset {
        [JsonProperty ("year")]
        public short years;
        public short months;
        public short consecutive;
        public IconType iconType;
        public short icon;
        public int quantity;
        public string iconTextColor;
    }
}
