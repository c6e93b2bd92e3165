// Stand-in for the SEQ sequencer library's player (no native code here): plays a SeqContext on the library's real
// monotonic clock, keeping its position (seconds, ticks, beats, measures in 4/4, tempo index), its play state and
// whether it has reached the sequence's end, and lists the events in view.
using System.Collections.Generic;

namespace SEQ
{
    public unsafe class SeqSequencer
    {
        private SeqContext context;
        private bool isPlaying;
        private bool isEnd;

        private double sec;
        private double playClockStart;
        private double playSecStart;

        private double tickReal;
        private double beat;
        private int tempoId;

        /// <summary>Event ids in view after the last ViewEvent, in event order.</summary>
        public List<int> ViewEventList { get; private set; }

        public SeqSequencer()
        {
            ViewEventList = new List<int>();
        }

        /// <summary>Plays context from startTick; viewEventCapacity sizes the list of events in view.</summary>
        public void Open(SeqContext context, int startTick, int viewEventCapacity)
        {
            this.context = context;
            ViewEventList = new List<int>(viewEventCapacity);
            isPlaying = false;
            isEnd = false;
            Tick = startTick;
        }

        public void Close()
        {
            isPlaying = false;
            context = null;
            ViewEventList.Clear();
        }

        public void Play()
        {
            if (null == context)
            {
                return;
            }
            playSecStart = sec;
            playClockStart = seq.seq_platform_time_sec();
            isPlaying = true;
        }

        public void Pause()
        {
            if (isPlaying)
            {
                sec = CurrentSec();
                isPlaying = false;
                Recalculate();
            }
        }

        /// <summary>Stops playing where it is; IsEnd still says whether the end was reached.</summary>
        public void Stop()
        {
            Pause();
        }

        public bool IsPlaying()
        {
            return isPlaying;
        }

        public bool IsEnd()
        {
            return isEnd;
        }

        /// <summary>
        /// Moves the position to the clock (while playing) and recalculates ticks and beats. Returns 0 when the end of
        /// the sequence is reached (playing stops there) and 1 otherwise.
        /// </summary>
        public int Update()
        {
            if (null == context)
            {
                return 0;
            }

            if (isPlaying)
            {
                sec = CurrentSec();
            }
            Recalculate();

            if (tickReal >= context.EndTick)
            {
                isEnd = true;
                if (isPlaying)
                {
                    isPlaying = false;
                }
                return 0;
            }

            isEnd = false;
            return 1;
        }

        /// <summary>Position in seconds; setting it seeks (the clock goes on from there while playing).</summary>
        public float Sec
        {
            get { return (float)sec; }
            set
            {
                sec = value;
                if (isPlaying)
                {
                    playSecStart = sec;
                    playClockStart = seq.seq_platform_time_sec();
                }
                Recalculate();
            }
        }

        /// <summary>Position in whole ticks; setting it seeks to that tick.</summary>
        public int Tick
        {
            get { return (int)tickReal; }
            set { Sec = (null != context) ? (float)context.TickToSec((double)value) : 0f; }
        }

        public double TickReal
        {
            get { return tickReal; }
        }

        /// <summary>Position within the current beat, 0..1.</summary>
        public float Beat01
        {
            get { return (float)(beat - System.Math.Floor(beat)); }
        }

        /// <summary>Whole measures (4 beats) played.</summary>
        public int Measure
        {
            get { return (int)System.Math.Floor(beat / 4.0); }
        }

        /// <summary>Position within the current measure, 0..1.</summary>
        public float Measure01
        {
            get
            {
                double measure = beat / 4.0;
                return (float)(measure - System.Math.Floor(measure));
            }
        }

        /// <summary>Index of the tempo segment at the position.</summary>
        public int TempoId
        {
            get { return tempoId; }
        }

        public SEQTempo* GetTempo(int index)
        {
            return (null != context) ? context.GetTempo(index) : null;
        }

        /// <summary>
        /// Lists in ViewEventList the events of the track from startEventId whose tick is at most tickEnd; true when
        /// there is at least one. The stand-in's sequences have no events.
        /// </summary>
        public bool ViewEvent(int track, int tickEnd, bool isLoop, int startEventId)
        {
            ViewEventList.Clear();
            return false;
        }

        private double CurrentSec()
        {
            return playSecStart + (seq.seq_platform_time_sec() - playClockStart);
        }

        private void Recalculate()
        {
            if (null == context)
            {
                tickReal = beat = 0.0;
                tempoId = 0;
                return;
            }
            tickReal = context.SecToTick(sec, out tempoId, out beat);
        }
    }
}
