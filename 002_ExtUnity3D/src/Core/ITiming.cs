namespace Ext
{
    /// <summary>
    /// A row with a time window: start and end in milliseconds since the Unix epoch (UTC); null
    /// means open on that side.
    /// </summary>
    public interface ITiming
    {
        long? timeStartAt { get; set; }
        long? timeEndAt { get; set; }
    }
}
