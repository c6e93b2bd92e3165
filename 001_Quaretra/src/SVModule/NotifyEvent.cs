#if UNITY_EDITOR || UNITY_STANDALONE || UNITY_WIIU || UNITY_XBOX360 || UNITY_XBOXONE || UNITY_ANDROID || UNITY_IOS || UNITY_WP8 || UNITY_TIZEN || UNITY_BLACKBERRY || UNITY_BADA || UNITY_WEBPLAYER || UNITY_PS3 || UNITY_PS4
using UnityEngine;
#endif


namespace SVModule
{
    /// <summary>
    /// 콜백
    /// </summary>
    internal static class NotifyEvent
    {
        public delegate void CallbackFalsificationNotify();
        public static event CallbackFalsificationNotify CallbackFalsificationNotifyHandler;

        public static bool bEnable;

        /// <summary>
        /// 변수조작 발생시 NotifyEvent.CallbackFalsificationNotifyHandler에 호출될 콜백 함수를 설정함.
        /// </summary>
        /// <param name="callback">콜백그러 할 함수</param>
        public static void SetCallback(CallbackFalsificationNotify callback) {
            bEnable = true;
            CallbackFalsificationNotifyHandler = callback;
        }

        public static void NotifyFalsification() {
            if (CallbackFalsificationNotifyHandler != null) {
                CallbackFalsificationNotifyHandler();
            }
        }
    }
}
