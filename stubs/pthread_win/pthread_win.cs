// Stand-in for the studio's native threading shim pthread_win (no native code here): Setup prepares the native threads
// the plug-ins use on Windows; .NET threads need nothing.
public static class pthread_win
{
    public static void Setup()
    {
    }
}
