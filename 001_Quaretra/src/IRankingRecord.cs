/*
 * Ranking record view: the raw IRecord, its entries as a list, top and appointed entries, and a
 * total score.
 */
using Quaretra.Network.Model.Entity;
using System.Collections.Generic;

namespace Quaretra
{
    public interface IRankingRecord
    {
        IRecord Raw { get; }
        List<RecordInfo> List { get; }
        RecordInfo TopRecord { get; }
        RecordInfo AppointRecord { get; }
        int TotalScore { get; }
    }
}
