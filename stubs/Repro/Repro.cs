// Stand-in for the Repro SDK for Unity's Repro class (no analytics service here): every call is recorded in Repro.Calls
// with the values passed; nothing is sent.
using System.Collections.Generic;

public static class Repro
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

    public static void Setup(string token)
    {
        Calls.Add(new Call("Setup", token));
    }

    public static void EnablePushNotification()
    {
        Calls.Add(new Call("EnablePushNotification"));
    }

    public static void SetPushRegistrationID(string pushRegId)
    {
        Calls.Add(new Call("SetPushRegistrationID", pushRegId));
    }

    public static void SetUserID(string userId)
    {
        Calls.Add(new Call("SetUserID", userId));
    }

    public static void SetStringUserProfile(string key, string value)
    {
        Calls.Add(new Call("SetStringUserProfile", key, value));
    }

    public static void SetIntUserProfile(string key, int value)
    {
        Calls.Add(new Call("SetIntUserProfile", key, value));
    }

    public static void Track(string eventName)
    {
        Calls.Add(new Call("Track", eventName));
    }

    /// <summary>properties is a JSON object text.</summary>
    public static void TrackWithProperties(string eventName, string properties)
    {
        Calls.Add(new Call("TrackWithProperties", eventName, properties));
    }

    public static void TrackPurchase(string contentId, double value, string currency, PurchaseProperties properties)
    {
        Calls.Add(new Call("TrackPurchase", contentId, value, currency, properties));
    }
}
