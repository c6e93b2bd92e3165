/*
 * Exposes one long update timestamp; IRankingTime.Raw returns this type.
 */
namespace Quaretra
{
    public interface IUpdatedAt
    {
        long updatedAt { get; }
    }
}
