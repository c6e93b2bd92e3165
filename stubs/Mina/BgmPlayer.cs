// Stand-in for the studio's audio wrapper BgmPlayer (no sound device here): the list of background music players, each
// a sound opened from the BGM folder (or a full URI) with its voice on MiniAudio; keeps which tracks play, their
// volume (muted while isBGM is off), pause state and the saved track that PlaySaveBgm starts again.
using System.Collections.Generic;

namespace Mina.Wrapper
{
    public static class BgmPlayer
    {
        /// <summary>Background music on; while off, tracks start muted.</summary>
        public static bool isBGM = true;

        /// <summary>Sound effects on; while off, SoundFx plays nothing.</summary>
        public static bool isEffectSound = true;

        private class Player
        {
            public string Path;
            public MiniAudio Audio;
            public bool Loop;
        }

        private static readonly List<Player> players = new List<Player>();
        private static string folderUri = string.Empty;

        private static string savePath;
        private static bool saveLoop = true;

        public static int Count
        {
            get { return players.Count; }
        }

        /// <summary>Opens the player with the folder (URI) that track names are relative to.</summary>
        public static void Create(string folderUri)
        {
            BgmPlayer.folderUri = folderUri ?? string.Empty;
        }

        public static void Destroy()
        {
            StopAll();
            savePath = null;
        }

        /// <summary>Takes the sound device again after TerminateMina.</summary>
        public static void InitMina()
        {
        }

        /// <summary>Gives the sound device up (the application goes to the background): every track stops.</summary>
        public static void TerminateMina()
        {
            StopAll();
        }

        public static void Update()
        {
            for (int i = players.Count - 1; i >= 0; --i)
            {
                MiniAudio audio = players[i].Audio;
                if (MiniAudio.mina_is_valid(audio.Handle, audio.UniqueKey) != 0)
                {
                    audio.Close();
                    players.RemoveAt(i);
                }
            }
        }

        /// <summary>
        /// Plays a track (a name in the BGM folder, or a full URI) at volume (0 while isBGM is off). With isReuse, a track
        /// already open keeps playing and only takes the volume. With isSave, it becomes the track PlaySaveBgm plays.
        /// </summary>
        public static MiniAudio Play(string path, bool isLoop = true, float volume = 0.7f, bool isReuse = true, bool isSave = false)
        {
            if (isSave)
            {
                savePath = path;
                saveLoop = isLoop;
            }

            float playVolume = isBGM ? volume : 0f;

            int index = FindIndex(path);
            if (-1 != index)
            {
                Player player = players[index];
                if (isReuse && MiniAudio.mina_is_valid(player.Audio.Handle, player.Audio.UniqueKey) == 0)
                {
                    MiniAudio.SetVolume(player.Audio.Handle, playVolume);
                    MiniAudio.Resume(player.Audio.Handle);
                    return player.Audio;
                }

                player.Audio.Close();
                players.RemoveAt(index);
            }

            MiniAudio audio = MiniAudio.OpenOneshot(ToUri(path), false);
            audio.Play(playVolume, 0.5f, 0f, isLoop);

            Player added = new Player();
            added.Path = path;
            added.Audio = audio;
            added.Loop = isLoop;
            players.Add(added);
            return audio;
        }

        /// <summary>Plays a track as the only one: every other track stops. The track is saved for PlaySaveBgm.</summary>
        public static MiniAudio PlaySingle(string path, bool isLoop = true, float volume = 0.7f, bool isReuse = true, bool isSave = true)
        {
            for (int i = players.Count - 1; i >= 0; --i)
            {
                if (players[i].Path != path)
                {
                    players[i].Audio.Close();
                    players.RemoveAt(i);
                }
            }

            return Play(path, isLoop, volume, isReuse, isSave);
        }

        /// <summary>Plays the saved track (the last one played with isSave) as the only one; null when none was saved.</summary>
        public static MiniAudio PlaySaveBgm(float volume)
        {
            if (string.IsNullOrEmpty(savePath))
            {
                return null;
            }
            return PlaySingle(savePath, saveLoop, volume, true, true);
        }

        public static void Stop(string path)
        {
            for (int i = players.Count - 1; i >= 0; --i)
            {
                if (players[i].Path == path)
                {
                    players[i].Audio.Close();
                    players.RemoveAt(i);
                }
            }
        }

        public static void StopAll()
        {
            for (int i = 0; i < players.Count; ++i)
            {
                players[i].Audio.Close();
            }
            players.Clear();
        }

        public static void PauseAll()
        {
            for (int i = 0; i < players.Count; ++i)
            {
                MiniAudio.Pause(players[i].Audio.Handle);
            }
        }

        public static void ResumeAll()
        {
            for (int i = 0; i < players.Count; ++i)
            {
                MiniAudio.Resume(players[i].Audio.Handle);
            }
        }

        /// <summary>Sets the volume of every open track; isSave asks the real player to keep it too.</summary>
        public static void SetVolume(float volume, bool isSave)
        {
            for (int i = 0; i < players.Count; ++i)
            {
                MiniAudio.SetVolume(players[i].Audio.Handle, volume);
            }
        }

        public static MiniAudio GetAt(int index)
        {
            return players[index].Audio;
        }

        /// <summary>Index of the open track played as path, -1 when none.</summary>
        public static int FindIndex(string path)
        {
            for (int i = 0; i < players.Count; ++i)
            {
                if (players[i].Path == path)
                {
                    return i;
                }
            }
            return -1;
        }

        private static string ToUri(string path)
        {
            if (string.IsNullOrEmpty(path) || path.Contains("://") || string.IsNullOrEmpty(folderUri))
            {
                return path;
            }
            return folderUri.TrimEnd('/') + "/" + path;
        }
    }
}
