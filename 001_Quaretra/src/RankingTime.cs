/*
 * Exposes an IUpdatedAt timestamp as IRankingTime, reading it on each access both as milliseconds
 * and as DateTime.
 */
using System;

namespace Quaretra
{
    public class RankingTime : IRankingTime
    {
        public RankingTime(IUpdatedAt raw)
        {
            this.Raw = raw;
        }

        public IUpdatedAt Raw { get; private set; }

        public long UpdatedTimeMs { get { return Raw.updatedAt; } }

        public DateTime UpdatedTime { get { return Ext.TimeExtension.MsToDateTime(Raw.updatedAt); } }
    }
}
