using System;

namespace Ext
{
    /// <summary>
    /// Conversions between DateTime and milliseconds since the Unix epoch (1970-01-01 UTC), and
    /// the Term of an ITiming row. DateTimes made from milliseconds are UTC; a DateTime of any kind
    /// is counted by its own clock, so a local date stored and read back keeps its day.
    /// </summary>
    public static class TimeExtension
    {
        /// <summary>
        /// How the window start compares: After excludes the start instant, AfterOrEqual includes it.
        /// </summary>
        public enum StartAt { After, AfterOrEqual }

        /// <summary>
        /// How the window end compares: Before excludes the end instant, BeforeOrEqual includes it.
        /// </summary>
        public enum EndAt { Before, BeforeOrEqual }

        private static readonly long EpochTicks = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).Ticks;

        public static long DateTimeToUnixTimeMs(this DateTime time)
        {
            return (time.Ticks - EpochTicks) / TimeSpan.TicksPerMillisecond;
        }

        public static string DateTimeToUnixTimeMsString(this DateTime time)
        {
            return DateTimeToUnixTimeMs(time).ToString();
        }

        public static DateTime MsToDateTime(this long ms)
        {
            return new DateTime(EpochTicks + ms * TimeSpan.TicksPerMillisecond, DateTimeKind.Utc);
        }

        /// <summary>
        /// Parses the milliseconds text written by DateTimeToUnixTimeMsString.
        /// </summary>
        public static DateTime MsStringToDateTime(this string ms)
        {
            return MsToDateTime(long.Parse(ms));
        }

        /// <summary>
        /// The row's window, start included and end excluded.
        /// </summary>
        public static Term ToTerm(this ITiming timing)
        {
            return ToTerm(timing, 0, 0);
        }

        /// <summary>
        /// The row's window with each set side moved by the given seconds, e.g. (5, -5) opens 5 s
        /// late and closes 5 s early; start included, end excluded. Open sides stay open.
        /// </summary>
        public static Term ToTerm(this ITiming timing, int startOffsetSec, int endOffsetSec)
        {
            return new Term(ToStart(timing, startOffsetSec), ToEnd(timing, endOffsetSec), true, false);
        }

        /// <summary>
        /// The row's window with the given boundary comparisons.
        /// </summary>
        public static Term ToTerm(this ITiming timing, StartAt startAt, EndAt endAt)
        {
            return new Term(ToStart(timing, 0), ToEnd(timing, 0), StartAt.AfterOrEqual == startAt, EndAt.BeforeOrEqual == endAt);
        }

        private static DateTime ToStart(ITiming timing, int offsetSec)
        {
            return timing.timeStartAt.HasValue ? timing.timeStartAt.Value.MsToDateTime().AddSeconds(offsetSec) : DateTime.MinValue;
        }

        private static DateTime ToEnd(ITiming timing, int offsetSec)
        {
            return timing.timeEndAt.HasValue ? timing.timeEndAt.Value.MsToDateTime().AddSeconds(offsetSec) : DateTime.MaxValue;
        }
    }
}
