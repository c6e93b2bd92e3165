// Stand-in for the studio's audio wrapper SoundFx (no sound device here): sound effects opened once each from the sound
// effect folder (or a full URI) and played as MiniAudio voices; nothing plays while BgmPlayer.isEffectSound is off.
using System.Collections.Generic;

namespace Mina.Wrapper
{
    public static class SoundFx
    {
        private static readonly Dictionary<string, MiniAudio> sounds = new Dictionary<string, MiniAudio>();
        // Handle and unique key of every effect voice started and not yet stopped.
        private static readonly List<KeyValuePair<int, int>> voices = new List<KeyValuePair<int, int>>();
        private static string folderUri = string.Empty;

        /// <summary>Opens the effects with the folder (URI) that effect names are relative to.</summary>
        public static void Create(string folderUri)
        {
            SoundFx.folderUri = folderUri ?? string.Empty;
        }

        public static void Destroy()
        {
            foreach (MiniAudio sound in sounds.Values)
            {
                sound.Close();
            }
            sounds.Clear();
            voices.Clear();
        }

        /// <summary>Plays an effect once from secStart; returns the voice handle, -1 while effect sounds are off.</summary>
        public static int Play(string path, float volume = 1f, float secStart = 0f)
        {
            if (!BgmPlayer.isEffectSound)
            {
                return -1;
            }

            MiniAudio sound;
            if (!sounds.TryGetValue(path, out sound))
            {
                string uri = (path.Contains("://") || string.IsNullOrEmpty(folderUri)) ? path : folderUri.TrimEnd('/') + "/" + path;
                sound = MiniAudio.OpenOneshot(uri, false);
                sounds.Add(path, sound);
            }

            voices.RemoveAll(v => MiniAudio.mina_is_valid(v.Key, v.Value) != 0);

            int handle = sound.Play(volume, 0.5f, secStart, false);
            voices.Add(new KeyValuePair<int, int>(handle, sound.UniqueKey));
            return handle;
        }

        /// <summary>Stops every effect voice that is playing.</summary>
        public static void StopAll()
        {
            for (int i = 0; i < voices.Count; ++i)
            {
                if (MiniAudio.mina_is_valid(voices[i].Key, voices[i].Value) == 0)
                {
                    MiniAudio.Stop(voices[i].Key);
                }
            }
            voices.Clear();
        }
    }
}
