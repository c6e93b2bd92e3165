/*
 * Tracks tutorial progress through the user's stored tutorial step, starts the auto-sync tutorial
 * game and reports a finished step to the server, registering any rewards it returns. The second
 * class builds Korean and English download-path lists for help images from consecutive locale
 * codes. It also keeps a per-screen completed flag and version number in PlayerPrefs. Open must
 * run before FindFullImages returns anything, and CheckVersion clears a screen's completed flag
 * whenever its stored version differs from the current one.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Ext.Unity3D.Cdn;
using static Quaretra.Network.Client;
using Quaretra.Network.Command;
using Quaretra.Network.Model.Entity;

namespace Quaretra
{
    public class TutorialControl
    {
        #region PROGRESS
        /// <summary>
        /// Reads and writes UserControl.TutorialStep directly, so this class keeps no copy of the
        /// step.
        /// </summary>
        public static TutorialStep Step
        {
            get
            {
                return UserControl.TutorialStep;
            }
            set
            {
                UserControl.TutorialStep = value;
            }
        }

        public static bool IsCompleted
        {
            get
            {
                // Compares the step's numeric value, so a step of 1 counts as not completed and a
                // step of 2 or higher counts as completed.
                return (int)Step >= 2;
            }
        }
        #endregion

        #region METHOD
        /// <summary>
        /// Returns true only when a scene exists and the step value is below 1, and throws if
        /// SceneControl.SceneInstance is null, so call it only after a scene is loaded.
        /// </summary>
        public static bool CheckTutorialState()
        {
            Scene scene = SceneControl.SceneInstance;

            if (scene == null)
            {
                throw new Exception("PlayTutorialAutoSync:BAD_LOGIC");
            }
            else {
                if ((int)Step < 1)
                    return true;
            }

            return false;
        }

        public static void GoAutoSync()
        {
            Fade.Out(Color.black, 1.0f, delegate ()
            {
                // These run inside the fade callback, so the tutorial flag and play mode change
                // only after the fade finishes and before the loading scene opens.
                IngameView.IsTutorialPlay = true;
                GameControl.PlayMode = GameControl.PLAYMODE_TYPE.AutoSync;
                SceneControl.OpenScene(SceneControl.SCENE_TYPE.IngameLoading);
            });
        }

        /// <summary>
        /// The step goes to the server as a short. The callback, which may be null, gets the card
        /// book registration code on success or the handle's error code on failure.
        /// </summary>
        public static void TutorialStepComplete(TutorialStep step, Action<int> callback)
        {
            GameCommand.tutorialStepComplete(delegate (NetworkHandler handle, System.Collections.Generic.List<RecentProvide> list)
            {
                if (handle.isSucceed)
                {
                    //보내줌
                    CardBookControl.Regist(list, delegate (int responseCode)
                    {
                        // Only code 1000 stores the returned rewards, but the callback still
                        // receives every other code.
                        if (responseCode == 1000)
                        {
                            //받는 처리
                            ProvideControl.Clear();
                            ProvideControl.AddRewards(list, "all");
                        }
                        if (callback != null) callback(responseCode);
                    });
                }
                else
                {
                    if (callback != null) callback(handle.code);
                }
            }, (short)step);
        }

        public static bool isTutorialFisrtLobby = false;
        #endregion
    }

    public class TutorialHelpControl
    {
        public enum STATE
        {
            Lobby,
            Inventory
        }

        public static int LobbyVersion;
        public static int InvenVersion = 1;

        public class Data
        {
            public Data(int localeCode, string folder)
            {
                KoreanPathList = Setup(localeCode, folder, Language.Korean);
                EnglishPathList = Setup(localeCode, folder, Language.English);
            }
           
            public List<WWWFile.DownloadPath> KoreanPathList { get; private set; }
            public List<WWWFile.DownloadPath> EnglishPathList { get; private set; }
            /// <summary>
            /// Reads locale strings at localeCode, localeCode+1 and so on until one is empty or
            /// contains InfoTag. For example, with base 300, if 300 and 301 give names and 302 is
            /// empty, two paths result. Each path is also registered with AssetControl, so building
            /// Data queues downloads.
            /// </summary>
            private List<WWWFile.DownloadPath> Setup(int localeCode, string folder, Language language)
            {
                List<WWWFile.DownloadPath> rlt = new List<WWWFile.DownloadPath>();

                int key = 0;
                while (true)
                {
                    int code = localeCode + key;
                    string fileName = LocaleControl.GetString(code, language);
                    if (string.IsNullOrEmpty(fileName) || fileName.Contains(LocaleControl.InfoTag))
                        break;

                    WWWFile.DownloadPath result = AssetPathControl.ToImagePath(fileName, folder, code.ToString(), language.ToString());
                    AssetControl.AddDownloadPath(result);
                    rlt.Add(result);

                    ++key;
                }

                return rlt;
            }
        }
        public static bool IsOpened { get; private set; }
        public static Dictionary<STATE, Data> FullImageMap { get; private set; }

        public static void Open()
        {
            // The map is rebuilt on every call, so each Open registers the download paths again.
            Close();

            IsOpened = true;

            FullImageMap = new Dictionary<STATE, Data>();
            FullImageMap.Add(STATE.Lobby, new Data(300, AssetPathControl.PATH_FOLDER_IMAGE_HELP_FULL));
            FullImageMap.Add(STATE.Inventory, new Data(400, AssetPathControl.PATH_FOLDER_IMAGE_HELP_FULL));
        }
        public static void Close()
        {
            // Only the flag changes, and FullImageMap stays in memory.
            if (IsOpened)
            {
                IsOpened = false;
            }
        }

        public static bool GetCompleted(STATE state)
        {
            string key = string.Format("tutorial_help_{0}", state.ToString());
            // A missing key reads as False, and bool.Parse throws if the stored text is neither
            // true nor false.
            return bool.Parse(PlayerPrefs.GetString(key, bool.FalseString));
        }
        public static void SetCompleted(STATE state, bool value)
        {
            string key = string.Format("tutorial_help_{0}", state.ToString());
            PlayerPrefs.SetString(key, value.ToString());
        }

        public static int GetVersion(STATE state)
        {
            string key = string.Format("7814718716892954_{0}", state.ToString());
            return PlayerPrefs.GetInt(key, 0);
        }
        public static void SetVersion(STATE state, int version)
        {
            string key = string.Format("7814718716892954_{0}", state.ToString());
            PlayerPrefs.SetInt(key, version);
        }
        /// <summary>
        /// For example, with InvenVersion 1 and a stored value of 0, it stores 1 and marks
        /// Inventory not completed so that help shows again. Equal versions leave the flag alone.
        /// </summary>
        public static void CheckVersion(STATE state)
        {
            int newVers = 0;
            int oldVers = GetVersion(state);

            switch (state)
            {
                case STATE.Lobby:
                    newVers = LobbyVersion;
                    break;
                case STATE.Inventory:
                    newVers = InvenVersion;
                    break;
            }

            if (newVers != oldVers)
            {
                SetVersion(state, newVers);
                SetCompleted(state, false);
            }
        }

        /// <summary>
        /// Returns null when the map is closed or has no entry for the state, and any language
        /// other than Korean gets the English list.
        /// </summary>
        public static List<WWWFile.DownloadPath> FindFullImages(STATE state, Language language)
        {
            Data info;

            if (IsOpened && FullImageMap.TryGetValue(state, out info))
            {
                if (language == Language.Korean)
                {
                    return info.KoreanPathList;
                }
                else
                {
                    return info.EnglishPathList;
                }
            }

            return null;
        }
    }
}
