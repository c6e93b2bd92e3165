// Stand-in for the SEQ sequencer library's native event struct (no native code here): one event of a sequence, as the
// game reads it to build its notes. It lives in unmanaged memory owned by a SeqContext.
using System.Runtime.InteropServices;

namespace SEQ
{
    [StructLayout(LayoutKind.Sequential)]
    public struct SEQEvent
    {
        /// <summary>Tick where the event starts.</summary>
        public int tick;
        /// <summary>Tick where the event ends (the start tick for an event without length).</summary>
        public int tickEnd;
        /// <summary>Channel: a lane 0..12 for notes, 31 for the music.</summary>
        public int channel;
        /// <summary>Object the event plays (1 is the music).</summary>
        public int objectId;
        /// <summary>Kind of note: 0 a single note, 1 a later point of a long note, 2 the start of a long note.</summary>
        public int type;
        /// <summary>Index of the next point of the same long note, -1 when there is none.</summary>
        public int next;
    }
}
