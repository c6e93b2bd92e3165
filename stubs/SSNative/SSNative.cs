// Stand-in for the studio's native plug-in SSNative (no native code here): Setup initialises the native side at start;
// there is nothing to initialise.
public static class SSNative
{
    public static void Setup()
    {
    }
}
