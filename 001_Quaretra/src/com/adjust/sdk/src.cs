/*
 * Adjust SDK environment choice, and log levels that rise from Verbose at 1 to Suppress at 7.
 */
namespace com.adjust.sdk {
    public enum AdjustEnvironment
    {
        Sandbox,
        Production
    }

    public enum AdjustLogLevel
    {
        Verbose = 1,
        Debug = 2,
        Info = 3,
        Warn = 4,
        Error = 5,
        Assert = 6,
        Suppress = 7
    }
}
