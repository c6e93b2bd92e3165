/*
 * Exposes a raw update stamp both as milliseconds and as a DateTime.
 */
using System;

namespace Quaretra
{
    public interface IRankingTime
    {
        IUpdatedAt Raw { get; }
        long UpdatedTimeMs { get; }
        DateTime UpdatedTime { get; }
    }
}
