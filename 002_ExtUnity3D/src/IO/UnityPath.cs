using UnityEngine;

/// <summary>
/// The application's writable folders. Declared outside any namespace: its callers import only
/// UnityEngine.
/// </summary>
public static class UnityPath
{
    /// <summary>
    /// Folder for data that stays (downloads, caches meant to last).
    /// </summary>
    public static string DocumentPath
    {
        get { return Application.persistentDataPath; }
    }

    /// <summary>
    /// Folder for data the system may clear (logs, temporary files).
    /// </summary>
    public static string TempPath
    {
        get { return Application.temporaryCachePath; }
    }
}
