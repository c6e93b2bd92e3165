// Stand-in for the SEQ sequencer library's native structs (no native code here): what a sequence holds (its event count
// and chart type) and one tempo segment of it. Both live in unmanaged memory owned by a SeqContext.
using System.Runtime.InteropServices;

namespace SEQ
{
    [StructLayout(LayoutKind.Sequential)]
    public struct SEQInfo
    {
        public int eventCount;
        /// <summary>Chart type: 100 plus the number of lanes (104, 107, 113).</summary>
        public int type;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct SEQTempo
    {
        public double tickPerSec;
        public double secPerBeat;
        public double beatPerMinute;
        /// <summary>Tick where this tempo ends (the sequence's end for the last tempo).</summary>
        public double tickEnd;
    }
}
