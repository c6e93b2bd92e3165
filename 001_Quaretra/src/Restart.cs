/*
 * Runs a full app restart across scene loads. Open sets IsRestarting and loads the "Restart"
 * scene, whose component survives later loads, closes SystemControl and destroys the Startup
 * object it grabbed in Awake. It then counts frames: at 10 it reloads build scene 0, at 10, 20 and
 * 30 it unloads unused assets and forces a collection, and at 30 it destroys itself while Complete
 * clears the flag and increments Generation.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Ext.Unity3D;

namespace Quaretra
{
    public class Restart : MonoBehaviour
    {
        public static bool IsRestarting { get; private set; }
        public static int Generation { get; private set; }

        /// <summary>
        /// Calls made while a restart is running return at once, so only one Restart scene load is
        /// queued per restart.
        /// </summary>
        public static void Open() {
            if (IsRestarting)
                return;

            IsRestarting = true;
            SceneManager.LoadScene("Restart");
        }

        private static void Complete() {
            IsRestarting = false;
            Generation++;
        }

        private int FrameCount;

        private GameObject MainObj;

        void Awake()
        {
            DontDestroyOnLoad(gameObject);

            if(Startup.Instance)
                MainObj = Startup.Instance.gameObject;
        }

        void Start()
        {
            SystemControl.Close();

            if(MainObj)
                Destroy(MainObj);
        }

        void Update()
        {
            FrameCount++;

            if (FrameCount == 10)
            {
                SceneManager.LoadScene(0);
                Resources.UnloadUnusedAssets();
                System.GC.Collect();
            }
            else if(FrameCount == 20)
            {
                Resources.UnloadUnusedAssets();
                System.GC.Collect();
            }
            else if (FrameCount == 30)
            {
                Destroy(gameObject);
                Resources.UnloadUnusedAssets();
                System.GC.Collect();

                Complete();
            }
        }

    }
}
