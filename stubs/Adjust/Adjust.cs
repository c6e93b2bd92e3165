// Stand-in for the Adjust SDK for Unity's Adjust class (no tracking service here): every call is recorded in Adjust.Calls
// with the object passed (the AdjustConfig or AdjustEvent, whose values stay readable); nothing is sent.
using System.Collections.Generic;

namespace com.adjust.sdk
{
    public static class Adjust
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

        public static void start(AdjustConfig adjustConfig)
        {
            Calls.Add(new Call("start", adjustConfig));
        }

        public static void trackEvent(AdjustEvent adjustEvent)
        {
            Calls.Add(new Call("trackEvent", adjustEvent));
        }
    }
}
