// Stand-in for the studio's native note-chart sequencer library SEQ (no native code here): the library's open and
// close calls and its platform clock, a real monotonic clock in milliseconds.
using System.Diagnostics;

namespace SEQ
{
    public static class seq
    {
        private static readonly Stopwatch clock = Stopwatch.StartNew();

        /// <summary>Opens the library with its pool sizes; there is nothing to allocate here.</summary>
        public static void seq_open(int contextCount, int sequencerCount, int threadCount)
        {
        }

        public static void seq_close()
        {
        }

        /// <summary>Milliseconds of a monotonic clock (from the first use of the library).</summary>
        public static ulong seq_platform_time_ms()
        {
            return (ulong)clock.ElapsedMilliseconds;
        }

        /// <summary>The same clock in seconds, for the sequencer's position.</summary>
        internal static double seq_platform_time_sec()
        {
            return clock.Elapsed.TotalSeconds;
        }
    }
}
