// Stand-in for the Tapjoy SDK for Unity's Tapjoy class (no ad or tracking network here): every call is recorded in
// Tapjoy.Calls with the values passed; nothing is sent.
using System.Collections.Generic;

namespace TapjoyUnity
{
    public static class Tapjoy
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

        public static void SetDebugEnabled(bool enable)
        {
            Calls.Add(new Call("SetDebugEnabled", enable));
        }

        public static void SetAppDataVersion(string dataVersion)
        {
            Calls.Add(new Call("SetAppDataVersion", dataVersion));
        }

        public static void SetUserID(string userId)
        {
            Calls.Add(new Call("SetUserID", userId));
        }

        public static void SetUserLevel(int userLevel)
        {
            Calls.Add(new Call("SetUserLevel", userLevel));
        }

        public static void SetUserCohortVariable(int variableIndex, string value)
        {
            Calls.Add(new Call("SetUserCohortVariable", variableIndex, value));
        }

        public static void SetUserFriendCount(int friendCount)
        {
            Calls.Add(new Call("SetUserFriendCount", friendCount));
        }

        public static void TrackEvent(string name, long value)
        {
            Calls.Add(new Call("TrackEvent", name, value));
        }

        public static void TrackEvent(string category, string name, long value)
        {
            Calls.Add(new Call("TrackEvent", category, name, value));
        }

        public static void TrackEvent(string category, string name, string parameter1, string parameter2, long value)
        {
            Calls.Add(new Call("TrackEvent", category, name, parameter1, parameter2, value));
        }

        public static void TrackEvent(string category, string name, string parameter1, string parameter2, string value1Name, long value1, string value2Name, long value2, string value3Name, long value3)
        {
            Calls.Add(new Call("TrackEvent", category, name, parameter1, parameter2, value1Name, value1, value2Name, value2, value3Name, value3));
        }

        public static void TrackPurchaseInGooglePlayStore(string skuDetails, string purchaseData, string dataSignature, string campaignId = null)
        {
            Calls.Add(new Call("TrackPurchaseInGooglePlayStore", skuDetails, purchaseData, dataSignature, campaignId));
        }
    }
}
