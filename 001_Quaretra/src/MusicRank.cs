/*
 * Holds one chart's ranking entries together with their type and next update time. Create builds
 * it from a JSON array. Migrate folds another ranking into this one: entries with the same
 * objectId are refreshed in place, unmatched entries are appended, and the result is sorted by
 * compareRanking and cut to length.
 */
using System;
using System.Collections.Generic;
using Quaretra.Network.Model.Entity;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Quaretra
{
    public class MusicRank
    {
        public class Item : UserEntity, IUpdatedAt
        {
            public int highscore { get; set; }
            public long updatedAt { get; set; }
        }

        public enum Type
        {
            Empty,
            Summary,
            Full,
        }

        public MusicRank()
        {
        }
        
        public Type type { get; set; }
        public long nextUpdate { get; set; }
        public Item[] ranking { get; set; }

        public static MusicRank Create(string jsonText, Type type, long updatedAt, long nextUpdate)
        {
            MusicRank rank = new MusicRank();

            rank.type = type;
            rank.nextUpdate = nextUpdate;
            rank.ranking = JsonConvert.DeserializeObject<Item[]>(jsonText);

            // Every entry gets the single updatedAt passed in, which replaces any value from the
            // JSON. The whole fetched list therefore counts as updated at one moment.
            for(int i = 0, count = rank.ranking.Length; i < count; ++i)
            {
                rank.ranking[i].updatedAt = updatedAt;
            }

            return rank;
        }

        public void Migrate(MusicRank another, int cutline)
        {
            List<Item> migrated = new List<Item>(this.ranking);
            
            for (int i = 0, count = another.ranking.Length; i < count; ++i)
            {
                bool isContinued = false;
                Item ranking = another.ranking[i];

                for (int j = 0, size = this.ranking.Length; j < size; ++j)
                {
                    Item migratedRanking = this.ranking[j];

                    // Reference equality means this exact object is already in the list, so
                    // nothing is merged or added.
                    if((object)migratedRanking == (object)ranking)
                    {
                        isContinued = true;
                        break;
                    }

                    if(migratedRanking.objectId == ranking.objectId)
                    {
                        // Only a strictly newer entry overwrites the existing one; when timestamps
                        // are equal, the existing values stay.
                        if(migratedRanking.updatedAt < ranking.updatedAt)
                        {
                            migratedRanking.nickname = ranking.nickname;
                            migratedRanking.profileCode = ranking.profileCode;
                            migratedRanking.highscore = ranking.highscore;
                            migratedRanking.updatedAt = ranking.updatedAt;
                        }

                        isContinued = true;
                        break;
                    }
                }

                if (isContinued)
                {
                    continue;
                }

                migrated.Add(ranking);
            }

            // 정렬
            migrated.Sort(delegate (Item l, Item r)
            {
                return compareRanking(l, r);
            });
            // Removes entries from the end down to index cutline, keeping the first cutline
            // entries. For example, 12 entries with cutline 10 lose indices 11 and 10. A cutline
            // of zero or less empties the list.
            for (int i = migrated.Count - 1; i >= cutline; --i)
            {
                migrated.RemoveAt(i);
            }
            this.ranking = migrated.ToArray();
        }

        /// <summary>
        /// Orders by higher highscore first, then more recent updatedAt, then larger objectId. For
        /// example, two 900-point entries stamped 2000 and 1000 put the 2000 one first.
        /// </summary>
        private static int compareRanking(Item l, Item r)
        {
            if (l.highscore < r.highscore)
            {
                return 1;
            }
            if (l.highscore > r.highscore)
            {
                return -1;
            }
            if (l.updatedAt < r.updatedAt)
            {
                return 1;
            }
            if (l.updatedAt > r.updatedAt)
            {
                return -1;
            }
            if (l.objectId < r.objectId)
            {
                return 1;
            }
            if (l.objectId > r.objectId)
            {
                return -1;
            }
            return 0;
        }
    }
}
