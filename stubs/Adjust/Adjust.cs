// Stand-in for the Adjust SDK for Unity's Adjust class (no tracking service here): every call is recorded in Adjust.Calls
// with the object passed (the AdjustConfig or AdjustEvent, whose values stay readable); nothing is sent.
using System.Collections.Generic;
using StandIns;

namespace com.adjust.sdk
{
    public static class Adjust
    {
        /// <summary>Every call made, in order (tests read and clear it).</summary>
        public static readonly List<RecordedCall> Calls = new List<RecordedCall>();

        public static void start(AdjustConfig adjustConfig)
        {
            Calls.Add(new RecordedCall("start", adjustConfig));
        }

        public static void trackEvent(AdjustEvent adjustEvent)
        {
            Calls.Add(new RecordedCall("trackEvent", adjustEvent));
        }
    }
}
