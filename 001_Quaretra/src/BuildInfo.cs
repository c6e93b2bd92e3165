/// <summary>
/// Holds build metadata as static values: a timestamp string, a serial number and a hash.
/// </summary>
public static class BuildInfo
{
    public static readonly string Date = "2020-03-16 13:42:22";
    public static readonly int Serial = 861;
    public static readonly string Hash = "40754c1c";
}
