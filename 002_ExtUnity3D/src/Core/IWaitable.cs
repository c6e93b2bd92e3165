namespace Ext
{
    /// <summary>
    /// Something that finishes on its own; IsDone turns true once it has.
    /// </summary>
    public interface IWaitable
    {
        bool IsDone { get; }
    }
}
