using System.Globalization;
using UnityEngine;

namespace Ext.Unity3D
{
    /// <summary>
    /// Colors from hex values as the tables write them.
    /// </summary>
    public static class ColorExtension
    {
        /// <summary>
        /// "RRGGBB" or "RRGGBBAA" hex (a leading '#' is allowed) to a color; six digits are opaque.
        /// </summary>
        public static Color32 ToColor32(this string hex)
        {
            string digits = hex.StartsWith("#") ? hex.Substring(1) : hex;
            uint value = uint.Parse(digits, NumberStyles.HexNumber, CultureInfo.InvariantCulture);
            if (digits.Length <= 6)
            {
                value = (value << 8) | 0xFFu;
            }
            return ToColor32(value);
        }

        /// <summary>
        /// 0xRRGGBBAA to a color.
        /// </summary>
        public static Color32 ToColor32(this uint rgba)
        {
            return new Color32((byte)(rgba >> 24), (byte)(rgba >> 16), (byte)(rgba >> 8), (byte)rgba);
        }
    }
}
