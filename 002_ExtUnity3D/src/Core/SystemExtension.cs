using System;
using System.Collections.Generic;

namespace Ext
{
    public static class SystemExtension
    {
        /// <summary>
        /// "No date": the Unix epoch (UTC), i.e. 0 ms, so it survives the millisecond round trip
        /// of TimeExtension and compares equal to 0.MsToDateTime().
        /// </summary>
        public static readonly DateTime DateNone = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        /// <summary>
        /// A list of count default values.
        /// </summary>
        public static List<T> RepeatedDefault<T>(int count)
        {
            List<T> list = new List<T>(count);
            for (int i = 0; i < count; ++i)
            {
                list.Add(default(T));
            }
            return list;
        }
    }
}
