/*
 * Turns a raw record of five music scores plus an appointed music into RecordInfo values. The five
 * are sorted so TopRecord is the best score, and TotalScore adds the appointed score to their sum.
 */
using System;
using System.Collections.Generic;

namespace Quaretra
{
    public class RankingRecord : IRankingRecord
    {
        public RankingRecord(IRecord raw)
        {
            // 곡별 랭킹 리스트 생성.
            List = new List<RecordInfo>();
            List.Add(new RecordInfo(raw.music1Id, raw.score1, 0));
            List.Add(new RecordInfo(raw.music2Id, raw.score2, 0));
            List.Add(new RecordInfo(raw.music3Id, raw.score3, 0));
            List.Add(new RecordInfo(raw.music4Id, raw.score4, 0));
            List.Add(new RecordInfo(raw.music5Id, raw.score5, 0));
            List.Sort(
                delegate(RecordInfo l, RecordInfo r)
                {
                    // Higher score first. At equal score, a MusicID of -1 goes last; otherwise
                    // MusicIDs ascend.
                    if (l.Score < r.Score) { return 1; }
                    if (l.Score > r.Score) { return -1; }
                    if (l.MusicID == -1) { return 1; }
                    if (r.MusicID == -1) { return -1; }
                    return l.MusicID.CompareTo(r.MusicID);
                });

            // 지정곡.
            AppointRecord = new RecordInfo(raw.appointMusic, raw.appointScore, raw.appointTheme);
        }

        /// <summary>
        /// This constructor leaves AppointRecord null, so TotalScore sums only the list.
        /// </summary>
        public RankingRecord(List<RecordInfo> list)
        {
            List = list;
        }

        public IRecord Raw { get; private set; }

        public List<RecordInfo> List { get; private set; }

        public RecordInfo AppointRecord { get; private set; }

        public RecordInfo TopRecord { get { return null != List && 0 < List.Count ? List[0] : null; } }

        /// <summary>
        /// Adds the list scores and then the appointed score, for example 100+90+0+0+0 plus 50
        /// gives 240. A null list returns 0 even when an appointed record exists.
        /// </summary>
        public int TotalScore { get { if (null == List) { return 0; } int totalScore = 0; foreach (RecordInfo recordInfo in List) { totalScore += recordInfo.Score; } if (null != AppointRecord) { totalScore += AppointRecord.Score; } return totalScore; } }
    }
}
