// Stand-in for the studio's native audio plug-in MiniAudio (no sound device here, nothing is decoded or heard): sounds
// open from a URI, and each Play makes a voice with a handle and a unique key that keeps its state (playing or
// paused), volume, pan, loop flag and time; time runs on a real monotonic clock while the voice plays. The length of a
// sound cannot be read without decoding it, so it is unknown (float.MaxValue) and voices play until stopped.
using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace Mina
{
    public class MiniAudio
    {
        /// <summary>What is known of an opened sound.</summary>
        public class AudioInfo
        {
            /// <summary>Length in seconds; float.MaxValue when unknown (always, here).</summary>
            public float secTimeLength = float.MaxValue;
        }

        /// <summary>GetState of a handle that is not (or no longer) a voice.</summary>
        public const int STATE_INVALID = -1;
        public const int STATE_PLAYING = 101;
        public const int STATE_PAUSED = 102;

        private class Voice
        {
            public int Handle;
            public int UniqueKey;
            public MiniAudio Sound;
            public float Volume;
            public float Pan;
            public bool Loop;
            public bool Paused;
            /// <summary>Time at the last start, seek or pause.</summary>
            public double BaseSec;
            /// <summary>Clock reading when BaseSec was taken.</summary>
            public double BaseClock;

            public double Sec
            {
                get { return Paused ? BaseSec : BaseSec + (Clock() - BaseClock); }
            }
        }

        private static readonly object sync = new object();
        private static readonly Stopwatch clock = Stopwatch.StartNew();
        private static readonly Dictionary<int, Voice> voices = new Dictionary<int, Voice>();
        private static int nextHandle = 0;
        private static int nextUniqueKey = 1;
        private static Action<object> logInfo;
        private static Action<object> logWarning;
        private static Action<object> logError;

        private bool isClosed;

        /// <summary>The URI the sound was opened from.</summary>
        public string Uri { get; private set; }

        public AudioInfo Info { get; private set; }

        /// <summary>Handle of this sound's last play, -1 before the first play or after Close.</summary>
        public int Handle { get; private set; }

        /// <summary>Unique key of this sound's last play, -1 before the first play or after Close.</summary>
        public int UniqueKey { get; private set; }

        private MiniAudio(string uri)
        {
            Uri = uri;
            Info = new AudioInfo();
            Handle = -1;
            UniqueKey = -1;
        }

        private static double Clock()
        {
            return clock.Elapsed.TotalSeconds;
        }

        public static void StartUp(Action<object> log, Action<object> warning, Action<object> error)
        {
            lock (sync)
            {
                logInfo = log;
                logWarning = warning;
                logError = error;
            }
        }

        /// <summary>Stops every voice and forgets the log callbacks.</summary>
        public static void CleanUp()
        {
            lock (sync)
            {
                voices.Clear();
                logInfo = logWarning = logError = null;
            }
        }

        /// <summary>Opens a sound for playing; isStream would stream it from the file instead of loading it.</summary>
        public static MiniAudio OpenOneshot(string uri, bool isStream)
        {
            return new MiniAudio(uri);
        }

        /// <summary>Starts a voice of this sound; returns its handle (-1 once the sound is closed).</summary>
        public int Play(float volume, float pan, float secStart = 0f, bool loop = false)
        {
            lock (sync)
            {
                if (isClosed)
                {
                    return -1;
                }

                int handle = nextHandle;
                nextHandle = (int.MaxValue == nextHandle) ? 0 : nextHandle + 1;

                Voice voice = new Voice();
                voice.Handle = handle;
                voice.UniqueKey = nextUniqueKey++;
                voice.Sound = this;
                voice.Volume = volume;
                voice.Pan = pan;
                voice.Loop = loop;
                voice.BaseSec = secStart;
                voice.BaseClock = Clock();
                voices[handle] = voice;

                Handle = voice.Handle;
                UniqueKey = voice.UniqueKey;
                return handle;
            }
        }

        /// <summary>Stops every voice of this sound and closes it; it plays no more.</summary>
        public void Close()
        {
            lock (sync)
            {
                RemoveVoices(v => v.Sound == this);
                isClosed = true;
                Handle = -1;
                UniqueKey = -1;
            }
        }

        public static void StopAll()
        {
            lock (sync)
            {
                voices.Clear();
            }
        }

        /// <summary>Resets the mixer after a game: every voice stops.</summary>
        public static void Reset()
        {
            StopAll();
        }

        /// <summary>Ends the voices that are not looping and have passed the end of their sound.</summary>
        public static void Update(float deltaTime)
        {
            lock (sync)
            {
                RemoveVoices(v => !v.Loop && v.Sec >= v.Sound.Info.secTimeLength);
            }
        }

        /// <summary>0 when the handle is still the voice of that unique key, -1 otherwise.</summary>
        public static int mina_is_valid(int handle, int uniqueKey)
        {
            lock (sync)
            {
                Voice voice = FindVoice(handle);
                return (voice != null && voice.UniqueKey == uniqueKey) ? 0 : -1;
            }
        }

        /// <summary>Restores the sound device after the application comes back; there is none here.</summary>
        public static void mina_restore()
        {
        }

        public static int GetUniqueKey(int handle)
        {
            lock (sync)
            {
                Voice voice = FindVoice(handle);
                return (voice != null) ? voice.UniqueKey : -1;
            }
        }

        public static int GetState(int handle)
        {
            lock (sync)
            {
                Voice voice = FindVoice(handle);
                if (voice == null)
                {
                    return STATE_INVALID;
                }
                return voice.Paused ? STATE_PAUSED : STATE_PLAYING;
            }
        }

        public static void Pause(int handle)
        {
            lock (sync)
            {
                Voice voice = FindVoice(handle);
                if (voice != null && !voice.Paused)
                {
                    voice.BaseSec = voice.Sec;
                    voice.BaseClock = Clock();
                    voice.Paused = true;
                }
            }
        }

        public static void Resume(int handle)
        {
            lock (sync)
            {
                Voice voice = FindVoice(handle);
                if (voice != null && voice.Paused)
                {
                    voice.BaseClock = Clock();
                    voice.Paused = false;
                }
            }
        }

        public static void Stop(int handle)
        {
            lock (sync)
            {
                Voice voice = FindVoice(handle);
                if (voice != null)
                {
                    voices.Remove(handle);
                }
            }
        }

        /// <summary>The voice's time in seconds (0 for an invalid handle).</summary>
        public static float GetSecTime(int handle)
        {
            lock (sync)
            {
                Voice voice = FindVoice(handle);
                return (voice != null) ? (float)voice.Sec : 0f;
            }
        }

        public static void SetSecTime(int handle, float sec)
        {
            lock (sync)
            {
                Voice voice = FindVoice(handle);
                if (voice != null)
                {
                    voice.BaseSec = sec;
                    voice.BaseClock = Clock();
                }
            }
        }

        /// <summary>The voice's volume, 0..1 (0 for an invalid handle).</summary>
        public static float GetVolume(int handle)
        {
            lock (sync)
            {
                Voice voice = FindVoice(handle);
                return (voice != null) ? voice.Volume : 0f;
            }
        }

        public static void SetVolume(int handle, float volume)
        {
            lock (sync)
            {
                Voice voice = FindVoice(handle);
                if (voice != null)
                {
                    voice.Volume = volume;
                }
            }
        }

        private static Voice FindVoice(int handle)
        {
            Voice voice;
            voices.TryGetValue(handle, out voice);
            return voice;
        }

        private static void RemoveVoices(Predicate<Voice> match)
        {
            List<int> removed = new List<int>();
            foreach (KeyValuePair<int, Voice> pair in voices)
            {
                if (match(pair.Value))
                {
                    removed.Add(pair.Key);
                }
            }
            for (int i = 0; i < removed.Count; ++i)
            {
                voices.Remove(removed[i]);
            }
        }
    }
}
