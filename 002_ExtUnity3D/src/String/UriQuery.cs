using System;
using System.Collections.Generic;

namespace Ext.String
{
    /// <summary>
    /// Reads the query part of a URI.
    /// </summary>
    public static class UriQuery
    {
        /// <summary>
        /// The text after the first '?', or an empty string when there is none.
        /// </summary>
        public static string ExtractQueryText(string url)
        {
            if (string.IsNullOrEmpty(url))
            {
                return string.Empty;
            }
            int index = url.IndexOf('?');
            return index < 0 ? string.Empty : url.Substring(index + 1);
        }

        /// <summary>
        /// Splits "a=1&amp;b=x%20y" (a leading '?' is skipped) into its unescaped keys and values;
        /// a key without '=' gets an empty value, and a repeated key keeps the last value.
        /// </summary>
        public static Dictionary<string, string> ExtractKeyValues(string query)
        {
            Dictionary<string, string> map = new Dictionary<string, string>();
            if (string.IsNullOrEmpty(query))
            {
                return map;
            }
            if ('?' == query[0])
            {
                query = query.Substring(1);
            }
            string[] pairs = query.Split('&');
            for (int i = 0; i < pairs.Length; ++i)
            {
                if (0 == pairs[i].Length)
                {
                    continue;
                }
                int index = pairs[i].IndexOf('=');
                string key = index < 0 ? pairs[i] : pairs[i].Substring(0, index);
                string value = index < 0 ? string.Empty : pairs[i].Substring(index + 1);
                map[Unescape(key)] = Unescape(value);
            }
            return map;
        }

        private static string Unescape(string text)
        {
            return Uri.UnescapeDataString(text.Replace('+', ' '));
        }
    }
}
