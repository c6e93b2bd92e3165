// Stand-in for the Repro SDK for Unity's Repro class (no analytics service here): every call is recorded in Repro.Calls
// with the values passed; nothing is sent.
using System.Collections.Generic;
using StandIns;

public static class Repro
{
    /// <summary>Every call made, in order (tests read and clear it).</summary>
    public static readonly List<RecordedCall> Calls = new List<RecordedCall>();

    public static void Setup(string token)
    {
        Calls.Add(new RecordedCall("Setup", token));
    }

    public static void EnablePushNotification()
    {
        Calls.Add(new RecordedCall("EnablePushNotification"));
    }

    public static void SetPushRegistrationID(string pushRegId)
    {
        Calls.Add(new RecordedCall("SetPushRegistrationID", pushRegId));
    }

    public static void SetUserID(string userId)
    {
        Calls.Add(new RecordedCall("SetUserID", userId));
    }

    public static void SetStringUserProfile(string key, string value)
    {
        Calls.Add(new RecordedCall("SetStringUserProfile", key, value));
    }

    public static void SetIntUserProfile(string key, int value)
    {
        Calls.Add(new RecordedCall("SetIntUserProfile", key, value));
    }

    public static void Track(string eventName)
    {
        Calls.Add(new RecordedCall("Track", eventName));
    }

    /// <summary>properties is a JSON object text.</summary>
    public static void TrackWithProperties(string eventName, string properties)
    {
        Calls.Add(new RecordedCall("TrackWithProperties", eventName, properties));
    }

    public static void TrackPurchase(string contentId, double value, string currency, PurchaseProperties properties)
    {
        Calls.Add(new RecordedCall("TrackPurchase", contentId, value, currency, properties));
    }
}
