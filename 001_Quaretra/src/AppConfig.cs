/// <summary>
/// Holds the application version string as one static read-only value.
/// </summary>
public static class AppConfig
{ 
    public static readonly string Version = "1.5.7";
}
