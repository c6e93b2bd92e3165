namespace Quaretra
{
    /// <summary>
    /// Implicit values from 0, so TEMP is the default. Appending keeps the existing values stable.
    /// </summary>
    public enum AuthProvider
    {
        TEMP,
        LOCAL,
        LEGACY // for backward compatibility
    }
}
