// Stand-in for the SEQ sequencer library's sequence (no native code here): the loaded chart with its info and tempo
// segments in unmanaged memory, and tick to second conversion. The chart file format is not known here, so
// OpenFromUri opens a sequence with no events and one tempo (120 beats per minute, 480 ticks per beat) that ends at
// tick 0.
using System;
using System.Runtime.InteropServices;

namespace SEQ
{
    public unsafe class SeqContext
    {
        private const double DefaultBeatPerMinute = 120.0;
        private const double DefaultTickPerBeat = 480.0;

        private SEQInfo* info;
        private SEQTempo* tempos;
        private int tempoCount;

        /// <summary>The URI the sequence was opened from.</summary>
        private string uri;

        public SEQInfo* Info
        {
            get { return info; }
        }

        internal int TempoCount
        {
            get { return tempoCount; }
        }

        /// <summary>Hands the Java player class to the Android side of the library; nothing to do here.</summary>
        public static void OpenJni(string className)
        {
        }

        public static void CloseJni()
        {
        }

        public void OpenFromUri(string uri)
        {
            Close();

            this.uri = uri;

            info = (SEQInfo*)Marshal.AllocHGlobal(sizeof(SEQInfo));
            info->eventCount = 0;
            info->type = 0;

            tempoCount = 1;
            tempos = (SEQTempo*)Marshal.AllocHGlobal(sizeof(SEQTempo) * tempoCount);
            tempos[0].beatPerMinute = DefaultBeatPerMinute;
            tempos[0].secPerBeat = 60.0 / DefaultBeatPerMinute;
            tempos[0].tickPerSec = DefaultTickPerBeat * DefaultBeatPerMinute / 60.0;
            tempos[0].tickEnd = 0.0;
        }

        /// <summary>The event at index, or null when there is none (the stand-in's sequences have no events).</summary>
        public SEQEvent* GetEvent(int index)
        {
            return null;
        }

        /// <summary>The tempo segment at index, or null when there is none.</summary>
        public SEQTempo* GetTempo(int index)
        {
            if (tempos == null || index < 0 || index >= tempoCount)
            {
                return null;
            }
            return tempos + index;
        }

        public float TickToSec(int tick)
        {
            return (float)TickToSec((double)tick);
        }

        internal double TickToSec(double tick)
        {
            double sec = 0.0;
            double start = 0.0;
            for (int i = 0; i < tempoCount; ++i)
            {
                SEQTempo* t = tempos + i;
                bool isLast = (i == tempoCount - 1);
                if (isLast || tick <= t->tickEnd)
                {
                    return sec + ((tick - start) / t->tickPerSec);
                }
                sec += (t->tickEnd - start) / t->tickPerSec;
                start = t->tickEnd;
            }
            return sec;
        }

        /// <summary>Tick at sec, with the index of the tempo segment it falls in and the beats counted up to it.</summary>
        internal double SecToTick(double sec, out int tempoId, out double beat)
        {
            tempoId = 0;
            beat = 0.0;
            if (tempos == null)
            {
                return 0.0;
            }

            double start = 0.0;
            double startSec = 0.0;
            for (int i = 0; i < tempoCount; ++i)
            {
                SEQTempo* t = tempos + i;
                double endSec = startSec + ((t->tickEnd - start) / t->tickPerSec);
                if (i == tempoCount - 1 || sec <= endSec)
                {
                    tempoId = i;
                    beat += (sec - startSec) / t->secPerBeat;
                    return start + ((sec - startSec) * t->tickPerSec);
                }
                beat += (endSec - startSec) / t->secPerBeat;
                start = t->tickEnd;
                startSec = endSec;
            }
            return start;
        }

        /// <summary>Tick where the sequence ends.</summary>
        internal double EndTick
        {
            get { return (tempos != null) ? tempos[tempoCount - 1].tickEnd : 0.0; }
        }

        public void Close()
        {
            if (info != null)
            {
                Marshal.FreeHGlobal((IntPtr)info);
                info = null;
            }
            if (tempos != null)
            {
                Marshal.FreeHGlobal((IntPtr)tempos);
                tempos = null;
            }
            tempoCount = 0;
        }

        ~SeqContext()
        {
            Close();
        }
    }
}
