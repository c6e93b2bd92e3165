/*
 * Persistent bootstrap behaviour that starts the game's systems and forwards Unity lifecycle
 * events to SystemControl. Only an enabled copy becomes Instance, and Update and OnDestroy act
 * only for that copy. Shutdown is skipped during a restart. It also swaps the font of UI Text
 * objects to match the built-in language on each scene load and on demand.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

namespace Quaretra
{
    public class Startup : MonoBehaviour
    {
        [SerializeField]
        private EventSystem eventSystem;

        public bool IsIgnoreRestart = false;

        // 실행시 시작 씬
        public SceneControl.SCENE_TYPE StartSceneType = SceneControl.SCENE_TYPE.Splash;

        public static Startup Instance { get; private set; }

        [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.AfterSceneLoad)]
        static void FirstLoad()
        {
        }

        private void Awake()
        {
            // The object survives scene loads even when this component is disabled. A disabled
            // copy stops here and never becomes Instance.
            DontDestroyOnLoad(gameObject);
            if (enabled == false)
            {
                return;
            }
            Instance = this;
            // A child named WorkCanvas is removed at startup.
            Transform workCanvasTr = transform.Find("WorkCanvas");
            if (workCanvasTr != null)
            {
                Destroy(workCanvasTr.gameObject);
            }
            // Runs the font swap after every later scene load.
            SceneManager.sceneLoaded += SwitchFontToMatchLangaugeSetting;
        }

        private void Start()
        {
            // With StartSceneType set to None, systems are neither opened nor started.
            if (StartSceneType == SceneControl.SCENE_TYPE.None)
            {
                return;
            }
            SystemControl.Open();
            SystemControl.Start(StartSceneType);
        }

        private void Update()
        {
            // Only the registered instance drives SystemControl each frame.
            if (Instance != this)
            {
                return;
            }
            SystemControl.Update();
        }

        private void OnDestroy()
        {
            // 재시작이면 연결 유지
            if (Restart.IsRestarting)
            {
                return;
            }

            // Destroying a second copy must not close the systems that the registered instance
            // runs.
            if (Instance != this)
            {
                return;
            }
            Instance = null;
            SystemControl.Close();
        }

        /// <summary>
        /// Closes scene, asset, view, network and system control in that order.
        /// </summary>
        public void Close()
        {
            SceneControl.Close();
            AssetControl.Close();
            ViewControl.Close();
            NetworkControl.Close();
            SystemControl.Close();
        }

        // 화면 입력 가능 여부
        public void TouchLock(bool isLock)
        {
            // Disabling the EventSystem blocks all UI input until it is unlocked again.
            eventSystem.enabled = !isLock;
        }

        private void OnApplicationPause(bool pause)
        {
            if (pause)
            {
                SystemControl.AppSuspend();
            }
            else
            {
                SystemControl.AppResume();
            }
        }

        private void OnApplicationQuit()
        {
            SystemControl.ApplicationQuit();
        }

        public static void SwitchFontToMatchLangaugeSetting(UnityEngine.SceneManagement.Scene scene, LoadSceneMode mode)
        {
            SwitchFontToMatchLangaugeSetting(false);
        }

        /// <summary>
        /// FindObjectsOfTypeAll also returns inactive objects, so noInvisible limits the swap to
        /// Text active in the hierarchy; the scene-load overload passes false and swaps all. Korean
        /// swaps unset or DemiLight fonts to Regular, and English does the reverse. Other languages
        /// change nothing.
        /// </summary>
        public static void SwitchFontToMatchLangaugeSetting(bool noInvisible = false)
        {
            switch (LocaleControl.LanguageBuiltInType)
            {
                case Language.Korean:
                    UnityEngine.UI.Text[] textsArrayKo = Resources.FindObjectsOfTypeAll(typeof(UnityEngine.UI.Text)) as UnityEngine.UI.Text[];
                    var fontLoadKo = Resources.Load("Fonts/NotoSansCJKjp-Regular") as Font;
                    int koCnt = 0;
                    foreach (UnityEngine.UI.Text text in textsArrayKo)
                    {
                        if (noInvisible && text.gameObject.activeInHierarchy == false)
                        {
                            continue;
                        }
                        // A null font is filled first, so the name check below never reads a null
                        // font.
                        if (text.font == null)
                        {
                            text.font = fontLoadKo;
                            koCnt++;
                        }
                        if (text.font.name == "NotoSansCJKtc-DemiLight")
                        {
                            text.font = fontLoadKo;
                            koCnt++;
                        }
                    }
                    break;

                case Language.English:
                    UnityEngine.UI.Text[] textsArrayEn = Resources.FindObjectsOfTypeAll(typeof(UnityEngine.UI.Text)) as UnityEngine.UI.Text[];
                    var fontLoadEn = Resources.Load("Fonts/NotoSansCJKtc-DemiLight") as Font;
                    int enCnt = 0;
                    foreach (UnityEngine.UI.Text text in textsArrayEn)
                    {
                        if (noInvisible && text.gameObject.activeInHierarchy == false)
                        {
                            continue;
                        }
                        if (text.font == null)
                        {
                            text.font = fontLoadEn;
                            enCnt++;
                        }
                        if (text.font.name == "NotoSansCJKjp-Regular")
                        {
                            text.font = fontLoadEn;
                            enCnt++;
                        }
                    }
                    break;

                default:
                    break;
            }
        }
    }
}
