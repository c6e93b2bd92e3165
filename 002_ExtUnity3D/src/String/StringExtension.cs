using System;
using System.Globalization;
using System.Text;

namespace Ext.String
{
    /// <summary>
    /// Text helpers. Numbers are written with the invariant culture: ',' between digit groups and
    /// '.' before the fraction.
    /// </summary>
    public static class StringExtension
    {
        /// <summary>
        /// 1234567 -> "1,234,567" (a ',' every groupSize digits).
        /// </summary>
        public static string ToCommaSeparatedStringI(this int value, int groupSize = 3)
        {
            return ToCommaSeparatedStringL(value, groupSize);
        }

        public static string ToCommaSeparatedStringL(this long value, int groupSize = 3)
        {
            return GroupDigits(value.ToString(CultureInfo.InvariantCulture), groupSize);
        }

        /// <summary>
        /// 1234.5 with (3, 2) -> "1,234.50": digit groups of groupSize and exactly fractionDigits
        /// decimals, rounded.
        /// </summary>
        public static string ToCommaSeparatedStringR(this double value, int groupSize = 3, int fractionDigits = 2)
        {
            string text = value.ToString("F" + fractionDigits, CultureInfo.InvariantCulture);
            int point = text.IndexOf('.');
            if (point < 0)
            {
                return GroupDigits(text, groupSize);
            }
            return GroupDigits(text.Substring(0, point), groupSize) + text.Substring(point);
        }

        private static string GroupDigits(string integerText, int groupSize)
        {
            int start = (0 < integerText.Length && '-' == integerText[0]) ? 1 : 0;
            if (groupSize <= 0 || integerText.Length - start <= groupSize)
            {
                return integerText;
            }
            StringBuilder builder = new StringBuilder(integerText.Length + integerText.Length / groupSize);
            builder.Append(integerText, 0, start);
            int digits = integerText.Length - start;
            for (int i = 0; i < digits; ++i)
            {
                if (0 < i && 0 == (digits - i) % groupSize)
                {
                    builder.Append(',');
                }
                builder.Append(integerText[start + i]);
            }
            return builder.ToString();
        }

        /// <summary>
        /// True when the text length is within [minLength, maxLength].
        /// </summary>
        public static bool IsValidLength(string text, int minLength, int maxLength)
        {
            int length = null == text ? 0 : text.Length;
            return minLength <= length && length <= maxLength;
        }

        /// <summary>
        /// A value already in percent, without its fraction: 45.9f -> "45%".
        /// </summary>
        public static string ToPercent(this float percent)
        {
            return ((int)Math.Floor(percent)).ToString(CultureInfo.InvariantCulture) + "%";
        }

        /// <summary>
        /// A 0..1 ratio in percent, cut (not rounded) to maxFractionDigits decimals and written
        /// with at least minFractionDigits: 0.4567f -> "45%"; (1, 2) -> "45.67%". The '%' is left
        /// out when isMarkIncluded is false.
        /// </summary>
        public static string ToPercentStringF(this float ratio, int minFractionDigits = 0, int maxFractionDigits = 0, bool isMarkIncluded = true)
        {
            double scale = Math.Pow(10, maxFractionDigits);
            double percent = Math.Floor(Math.Round(ratio * 100.0 * scale, 3)) / scale;
            string format = "0";
            if (0 < maxFractionDigits)
            {
                format += "." + new string('0', Math.Min(minFractionDigits, maxFractionDigits)) + new string('#', Math.Max(0, maxFractionDigits - minFractionDigits));
            }
            string text = percent.ToString(format, CultureInfo.InvariantCulture);
            return isMarkIncluded ? text + "%" : text;
        }

        public static string ToURI(this string text)
        {
            return CheckUri.ToURI(text);
        }

        public static string ExtractQueryText(this string url)
        {
            return UriQuery.ExtractQueryText(url);
        }

        /// <summary>
        /// The stored-object key of a resource URL for a file-size lookup: the text from
        /// startMarker up to endMarker (or the end), e.g. ".../bucket/resources/1.0.0/a.bytes?v=3"
        /// with ("resources/1.0.0", "?v=") -> "resources/1.0.0/a.bytes"; empty when the URL does
        /// not hold startMarker.
        /// </summary>
        public static string ToCheckFileSize(this string url, string startMarker, string endMarker)
        {
            int start = string.IsNullOrEmpty(url) ? -1 : url.IndexOf(startMarker, StringComparison.Ordinal);
            if (start < 0)
            {
                return string.Empty;
            }
            int end = url.IndexOf(endMarker, start, StringComparison.Ordinal);
            return end < 0 ? url.Substring(start) : url.Substring(start, end - start);
        }

        /// <summary>
        /// The currency symbol of a localized price text: what is left after removing the digits,
        /// the separators and the spaces, e.g. "$0.99" -> "$", "1,200 円" -> "円", "US$ 1.00" -> "US$".
        /// </summary>
        public static string ToCurrenySymbol(this string priceText)
        {
            if (string.IsNullOrEmpty(priceText))
            {
                return string.Empty;
            }
            StringBuilder builder = new StringBuilder();
            for (int i = 0; i < priceText.Length; ++i)
            {
                char c = priceText[i];
                if (!char.IsDigit(c) && '.' != c && ',' != c && !char.IsWhiteSpace(c))
                {
                    builder.Append(c);
                }
            }
            return builder.ToString();
        }
    }
}
