using System;

namespace Ext.Debugging
{
    /// <summary>
    /// Log helpers over UnityEngine.Debug with string.Format arguments. A message without
    /// arguments is written as is (braces in it are not format items).
    /// </summary>
    public static class DebugX
    {
        public const string COLOR_ERROR = "#FF0000FF";

        /// <summary>
        /// Wraps the text in a rich-text color tag, e.g. Color("x", "#FF0000FF").
        /// </summary>
        public static string Color(string text, string color)
        {
            return string.Concat("<color=", color, ">", text, "</color>");
        }

        public static void Log(object message)
        {
            UnityEngine.Debug.Log(message);
        }

        public static void Log(string format, params object[] args)
        {
            UnityEngine.Debug.Log(Format(format, args));
        }

        public static void LogWarning(object message)
        {
            UnityEngine.Debug.LogWarning(message);
        }

        public static void LogWarning(string format, params object[] args)
        {
            UnityEngine.Debug.LogWarning(Format(format, args));
        }

        public static void LogError(object message)
        {
            UnityEngine.Debug.LogError(message);
        }

        public static void LogError(string format, params object[] args)
        {
            UnityEngine.Debug.LogError(Format(format, args));
        }

        private static string Format(string format, object[] args)
        {
            if (null == args || 0 == args.Length)
            {
                return format;
            }
            return string.Format(format, args);
        }
    }
}
