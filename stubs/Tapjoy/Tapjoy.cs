// Stand-in for the Tapjoy SDK for Unity's Tapjoy class (no ad or tracking network here): every call is recorded in
// Tapjoy.Calls with the values passed; nothing is sent.
using System.Collections.Generic;
using StandIns;

namespace TapjoyUnity
{
    public static class Tapjoy
    {
        /// <summary>Every call made, in order (tests read and clear it).</summary>
        public static readonly List<RecordedCall> Calls = new List<RecordedCall>();

        public static void SetDebugEnabled(bool enable)
        {
            Calls.Add(new RecordedCall("SetDebugEnabled", enable));
        }

        public static void SetAppDataVersion(string dataVersion)
        {
            Calls.Add(new RecordedCall("SetAppDataVersion", dataVersion));
        }

        public static void SetUserID(string userId)
        {
            Calls.Add(new RecordedCall("SetUserID", userId));
        }

        public static void SetUserLevel(int userLevel)
        {
            Calls.Add(new RecordedCall("SetUserLevel", userLevel));
        }

        public static void SetUserCohortVariable(int variableIndex, string value)
        {
            Calls.Add(new RecordedCall("SetUserCohortVariable", variableIndex, value));
        }

        public static void SetUserFriendCount(int friendCount)
        {
            Calls.Add(new RecordedCall("SetUserFriendCount", friendCount));
        }

        public static void TrackEvent(string name, long value)
        {
            Calls.Add(new RecordedCall("TrackEvent", name, value));
        }

        public static void TrackEvent(string category, string name, long value)
        {
            Calls.Add(new RecordedCall("TrackEvent", category, name, value));
        }

        public static void TrackEvent(string category, string name, string parameter1, string parameter2, long value)
        {
            Calls.Add(new RecordedCall("TrackEvent", category, name, parameter1, parameter2, value));
        }

        public static void TrackEvent(string category, string name, string parameter1, string parameter2, string value1Name, long value1, string value2Name, long value2, string value3Name, long value3)
        {
            Calls.Add(new RecordedCall("TrackEvent", category, name, parameter1, parameter2, value1Name, value1, value2Name, value2, value3Name, value3));
        }

        /// <summary>
        /// Only recorded here: the purchase data and signature are kept as passed, with no check
        /// and nothing sent, unlike the real SDK, which reports the purchase to its service.
        /// </summary>
        public static void TrackPurchaseInGooglePlayStore(string skuDetails, string purchaseData, string dataSignature, string campaignId = null)
        {
            Calls.Add(new RecordedCall("TrackPurchaseInGooglePlayStore", skuDetails, purchaseData, dataSignature, campaignId));
        }
    }
}
