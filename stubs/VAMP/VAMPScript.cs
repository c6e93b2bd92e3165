// Stand-in for the VAMP video-ad SDK's Unity script (no ad network here): initialization is kept, no ad is ever
// loaded, and the load info and error message say so.
public class VAMPScript
{
    public enum Region
    {
        Japan,
        Taiwan,
    }

    public static bool IsInitialized { get; private set; }
    public static Region InitializedRegion { get; private set; }
    public static bool IsAgeLimit { get; private set; }

    /// <summary>Describes the last ad load; no ad is ever loaded here.</summary>
    public static string LoadInfo { get { return "VAMP stand-in: no ad network, nothing was loaded."; } }

    public static string ErrorMessage { get { return "No ad is available."; } }

    public static void initialize(Region region, bool isAgeLimit)
    {
        IsInitialized = true;
        InitializedRegion = region;
        IsAgeLimit = isAgeLimit;
    }
}
