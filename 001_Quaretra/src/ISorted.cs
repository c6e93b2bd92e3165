/*
 * Contract for items ordered by a short index value.
 */
namespace Quaretra
{
    public interface ISorted
    {
        short index { get; }
    }
}
