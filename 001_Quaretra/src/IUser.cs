/*
 * Read-only user profile: ID, nickname, level, favorite card and status message; nation and
 * profile codes may be null.
 */
using Quaretra.Network.Model.Entity;

namespace Quaretra
{
    public interface IUser
    {
        long objectId { get; }
        string nickname { get; }
        short level { get; }
        short? nationCode { get; }
        long? profileCode { get; }
        CardEntity favoriteCard { get; }
        string conditionMessage { get; }
    }
}
