using UnityEngine;

namespace Ext.Unity3D
{
    /// <summary>
    /// Chooses whether the screen may dim: never while playing or loading, the device's own
    /// setting elsewhere.
    /// </summary>
    public static class SleepTimeoutWrapper
    {
        private static int wanted = SleepTimeout.SystemSetting;

        public static void SetNeverSleep()
        {
            wanted = SleepTimeout.NeverSleep;
            Screen.sleepTimeout = wanted;
        }

        public static void SetSystemSetting()
        {
            wanted = SleepTimeout.SystemSetting;
            Screen.sleepTimeout = wanted;
        }

        /// <summary>
        /// Called every frame: puts the chosen setting back if something else changed it.
        /// </summary>
        public static void UpdateSystemSetting()
        {
            if (Screen.sleepTimeout != wanted)
            {
                Screen.sleepTimeout = wanted;
            }
        }
    }
}
