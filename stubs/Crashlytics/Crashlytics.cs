// Stand-in for the Fabric Crashlytics SDK for Unity (no crash-reporting service here): every call is recorded in
// Crashlytics.Calls with the values passed; nothing is sent.
using System.Collections.Generic;

namespace Fabric.Crashlytics
{
    public static class Crashlytics
    {
        /// <summary>One recorded call: the method name and the arguments as passed.</summary>
        public sealed class Call
        {
            public readonly string Method;
            public readonly object[] Arguments;

            public Call(string method, params object[] arguments)
            {
                Method = method;
                Arguments = arguments;
            }

            public override string ToString()
            {
                return Method + "(" + string.Join(", ", Arguments) + ")";
            }
        }

        /// <summary>Every call made, in order (tests read and clear it).</summary>
        public static readonly List<Call> Calls = new List<Call>();

        public static void Log(string message)
        {
            Calls.Add(new Call("Log", message));
        }

        public static void SetUserName(string name)
        {
            Calls.Add(new Call("SetUserName", name));
        }

        public static void SetUserIdentifier(string identifier)
        {
            Calls.Add(new Call("SetUserIdentifier", identifier));
        }

        public static void RecordCustomException(string name, string reason, string stackTraceString)
        {
            Calls.Add(new Call("RecordCustomException", name, reason, stackTraceString));
        }
    }
}
