// Stand-in for the Fabric Crashlytics SDK for Unity (no crash-reporting service here): every call is recorded in
// Crashlytics.Calls with the values passed; nothing is sent.
using System.Collections.Generic;
using StandIns;

namespace Fabric.Crashlytics
{
    public static class Crashlytics
    {
        /// <summary>Every call made, in order (tests read and clear it).</summary>
        public static readonly List<RecordedCall> Calls = new List<RecordedCall>();

        public static void Log(string message)
        {
            Calls.Add(new RecordedCall("Log", message));
        }

        public static void SetUserName(string name)
        {
            Calls.Add(new RecordedCall("SetUserName", name));
        }

        public static void SetUserIdentifier(string identifier)
        {
            Calls.Add(new RecordedCall("SetUserIdentifier", identifier));
        }

        public static void RecordCustomException(string name, string reason, string stackTraceString)
        {
            Calls.Add(new RecordedCall("RecordCustomException", name, reason, stackTraceString));
        }
    }
}
