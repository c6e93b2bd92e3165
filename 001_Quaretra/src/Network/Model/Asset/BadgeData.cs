/*
 * Holds badge text and image paths plus a serverDataUse flag, all bound by field name.
 */
using UnityEngine;

namespace Quaretra.Network.Model.Asset {
    public class BadgeData : IAsset {
        public string badgeLocale;
        public bool serverDataUse;
        public string badgeImageLarge;
        public string badgeImageSmall;
    }
}
