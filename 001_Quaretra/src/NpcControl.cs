/*
 * Fills the empty rows of a weekly league ranking with generated NPC players. InitNpc picks
 * distinct NPC data codes and random nation codes and saves them to a cache file; it rebuilds only
 * when the per-user build flag is set or the file is missing. SettingNpc then loads the cache and,
 * for each row without a user, fills in an NPC nickname, profile, nation, a random favorite card
 * and a score just below the previously filled row. SetupNpc runs these steps in order, and the
 * save and load tasks are cancelled once Close has run.
 */
namespace Quaretra {
    using System;
    using System.Collections.Generic;
    using Ext;
    using Ext.Async;
    using Ext.Unity3D;
    using Quaretra.Network.Command;
    using Quaretra.Network.Model.Entity;
    using Newtonsoft.Json;
    using Newtonsoft.Json.Linq;
    using UnityEngine;
    using Object = UnityEngine.Object;
    using System.Linq;

    public class NpcControl
    {
        public enum TYPE
        {
            Weekly,
        }

        /// <summary>
        /// One cached NPC entry: its position in the cached list, an NPC data code and a nation
        /// code.
        /// </summary>
        public class NpcInfo
        {
            public int index;
            public short npcDataCode;
            public short nation;
        }

        //>> Property
        public static bool IsOpened {
            get;
            private set;
        }

        //>> Method
        public static void Open()
        {
            Close();
            IsOpened = true;
        }

        public static void Close()
        {
            if (IsOpened)
            {
                IsOpened = false;
            }
        }
        /// <summary>
        /// The flag is stored per user object id and lower-cased type name, so for TYPE.Weekly the
        /// key ends in "_weekly".
        /// </summary>
        public static void SetBuilding(TYPE type, bool isBuilding)
        {
            PlayerPrefs.SetInt(string.Format("npc_create_{0}_{1}", UserControl.ObjectId, type.ToString().ToLower()), isBuilding ? 1 : 0);
        }

        /// <summary>
        /// Defaults to true when no value is stored, so a user's first setup builds the cache.
        /// </summary>
        private static bool GetBuilding(TYPE type)
        {
            return PlayerPrefs.GetInt(string.Format("npc_create_{0}_{1}", UserControl.ObjectId, type.ToString().ToLower()), 1) == 1;
        }
        /// <summary>
        /// The starting score baseline is the last row in ranking order that has a user, because
        /// the loop overwrites before on every such row; with no such row it stays null.
        /// </summary>
        public static void SetupNpc(Ranking[] ranking, int maxCount, TYPE type, short promote = 5, Action callback = null)
        {
            InitNpc(maxCount, type, () =>
               {
                   Ranking before = null;
                   Card card = null;
                   if (0 < promote)
                   {
                       for (int i = 0; i < ranking.Length; i++)
                       {
                           Ranking rank = ranking[i];
                           if (rank != null && rank.User != null)
                               before = rank;
                       }
                   }
                   else
                   {
                       for (int i = 0; i < ranking.Length; i++)
                       {
                           Ranking rank = ranking[i];
                           if (rank != null && rank.User != null)
                               before = rank;
                       }
                   }
                   SettingNpc(ranking, before, card, type, promote, callback);
               });
        }
        /// <summary>
        /// A rebuild happens when the stored flag asks for one or the cache file is missing. Codes
        /// are drawn from 0 to Map.Count - 1, and a draw that is not a key of the map or is already
        /// taken is retried until maxCount distinct codes are collected; nations may repeat. The
        /// flag is cleared right after the save is queued, and the callback is handed to the save
        /// task. When no rebuild is needed, the callback runs at once.
        /// </summary>
        private static void InitNpc(int maxCount, TYPE type, Action callback = null)
        {
            bool isBuilding = GetBuilding(type);
            if (!FileControl.Exists(AssetPathControl.NPC_CACHE_PATH))
            {
                isBuilding = true;
            }
            if (isBuilding)
            {
                if (0 < NpcDataWrapper.Map.Count)
                {
                    int createCount = 0;
                    List<int> contains = new List<int>();
                    List<NpcInfo> npcList = new List<NpcInfo>();
                    while (createCount < maxCount)
                    {
                        short npcCode = (short)UnityEngine.Random.Range(0, NpcDataWrapper.Map.Count);
                        short nationCode = (short)UnityEngine.Random.Range(0, NationDataWrapper.Map.Count);

                        if (NpcDataWrapper.Map.ContainsKey(npcCode) && !contains.Contains(npcCode))
                        {
                            NpcInfo npcInfo = new NpcInfo();
                            npcInfo.index = createCount;
                            npcInfo.npcDataCode = npcCode;
                            npcInfo.nation = nationCode;
                            npcList.Add(npcInfo);
                            contains.Add(npcCode);
                            createCount ++;
                        }
                    }
                    NpcControl.SaveAsync(npcList, () =>
                        {
                            if (callback != null)
                            {
                                callback();
                            }
                        });
                    NpcControl.SetBuilding(type, false);
                }
            }
            else
            {
                if (callback != null)
                {
                    callback();
                }
            }
        }

        /// <summary>
        /// Queues a save of the list to the NPC cache path; the task is cancelled once Close has
        /// run.
        /// </summary>
        public static void SaveAsync(List<NpcInfo> npcList, Action callback = null)
        {
            CoroutineTaskManager.AddTask(FileControl.OnSaveTask(new CancellableSignal(() =>
            {
                return !IsOpened;
            }, null, 1), AssetPathControl.NPC_CACHE_PATH, npcList, callback));
        }

        /// <summary>
        /// Queues a load of the cached list from the NPC cache path and passes the result on;
        /// SettingNpc treats a null list as a missing cache.
        /// </summary>
        public static void LoadAsync(Action<List<NpcInfo>> callback = null)
        {
            CoroutineTaskManager.AddTask(FileControl.OnLoadTask<List<NpcInfo>>(new CancellableSignal(() =>
                    {
                        return !IsOpened;
                    }, null, 1), AssetPathControl.NPC_CACHE_PATH, list =>
                    {
                        if (callback != null)
                        {
                            callback(list);
                        }
                    }));
        }

        /// <summary>
        /// npcIndex walks the cached list in step with the empty rows, so the cache needs at least
        /// as many entries as the ranking has rows without a user. lastRank moves to each filled
        /// row, so every NPC score is derived from the previously filled row.
        /// </summary>
        private static void SettingNpc(Ranking[] ranking, Ranking lastRank, Card tempCard, TYPE type, short promote = 5, Action callback = null)
        {
            int npcCardGrade = 1;
            int npcIndex = 0;
            LoadAsync(list =>
                      {
                          // A missing or unreadable cache triggers a rank request and a rebuild,
                          // and the rows are then filled from the rebuilt cache.
                          if (list == null)
                          {
                              // The rank request's result is not used here. The rebuild uses
                              // ranking.Length as its count so that the cache has an entry for
                              // every row.
                              LeagueWeeklyControl.GetRank((result) =>
                                    {
                                    });
                              NpcControl.SetBuilding(type, true);
                              InitNpc(ranking.Length, type, () => SettingNpc(ranking, lastRank, tempCard, type, promote, callback));
                              return;
                          }

                          if (0 < promote)
                          {
                              for (int i = 0; i < ranking.Length; i++)
                              {
                                  Ranking rank = ranking[i];
                                  if (rank != null && rank.User == null)
                                  {
                                      int isScore = CalcScore(lastRank, type, npcIndex, promote);
                                      short npcDataCode = list[npcIndex].npcDataCode;
                                      NpcDataWrapper.Data npcData = NpcDataWrapper.GetData(npcDataCode);
                                      // Each NPC row gets objectId -1, data taken from the cached
                                      // entry at npcIndex, and a favorite card picked at random
                                      // for that row.
                                      ranking[i].UpdateUser(new LeagueWeeklyRanking(i)
                                      {
                                          objectId = -1,
                                          nickname = npcData.Nickname,
                                          profileCode = (long)npcData.Profile,
                                          nationCode = list[npcIndex].nation,
                                          favoriteCard = SetNpcCard(CardDataWrapper.CardList),
                                      });
                                      // The record holds a single entry carrying the generated
                                      // score, which also becomes the row's Score.
                                      RecordInfo recordInfo = new RecordInfo(0 /* ignore */, isScore, 0 /* ignore */);
                                      var listmushIdList = new List<RecordInfo>();
                                      listmushIdList.Add(recordInfo);
                                      ranking[i].Record = new RankingRecord(listmushIdList);
                                      ranking[i].Score = isScore;
                                      lastRank = rank;
                                      npcIndex++;
                                  }
                              }
                          }
                          else
                          {
                              for (int i = 0; i < ranking.Length; i++)
                              {
                                  Ranking rank = ranking[i];
                                  if (rank != null && rank.User == null)
                                  {
                                      int isScore = CalcScore(lastRank, type, npcIndex, promote);
                                      short npcDataCode = list[npcIndex].npcDataCode;
                                      NpcDataWrapper.Data npcData = NpcDataWrapper.GetData(npcDataCode);
                                      ranking[i].UpdateUser(new LeagueWeeklyRanking(i)
                                      {
                                          objectId = -1,
                                          nickname = npcData.Nickname,
                                          profileCode = (long)npcData.Profile,
                                          nationCode =  list[npcIndex].nation,
                                          favoriteCard = SetNpcCard(CardDataWrapper.CardList),
                                      });
                                      RecordInfo recordInfo = new RecordInfo(0 /* ignore */, isScore, 0 /* ignore */);
                                      var listmushIdList = new List<RecordInfo>();
                                      listmushIdList.Add(recordInfo);
                                      ranking[i].Record = new RankingRecord(listmushIdList);
                                      ranking[i].Score = isScore;
                                      lastRank = rank;
                                      npcIndex++;
                                  }
                              }
                          }
                          if (callback != null)
                          {
                              callback();
                          }
                      });
        }

        /// <summary>
        /// Returns a random score from 95% of the previous row's score, clamped at 0, up to but not
        /// including that score, because Unity's integer Random.Range excludes its maximum. For
        /// example, a previous score of 1000 gives 950 to 999, and the next row then starts from
        /// that result. A previous score of 0 gives 0.
        /// </summary>
        private static int CalcScore(Ranking ranking, TYPE type, int npcIndex, int promote = 5)
        {
            int min = 0;
            int max = int.MaxValue;
            if (0 < promote)
            {
                min = Mathf.Clamp((int)(ranking.Score * 0.95f), 0, int.MaxValue);
                max = ranking.Score;
            }
            else
            {
                min = Mathf.Clamp((int)(ranking.Score * 0.95f), 0, int.MaxValue);
                max = ranking.Score;
            }
            int isScore = UnityEngine.Random.Range(min, max);
            return isScore;
        }

        /// <summary>
        /// Chooses a random card from the list, a grade from the current league's NPC minimum grade
        /// up to 4 (the bound 5 is exclusive), and a level from 1 to that grade's MaxLevel
        /// inclusive, which is why 1 is added to the exclusive bound. For example, a minimum grade
        /// of 2 yields grade 2, 3 or 4.
        /// </summary>
        private static CardEntity SetNpcCard(List<CardDataWrapper.Data> cardList)
        {
            CardEntity cardEntity = new CardEntity();
            short random = (short)UnityEngine.Random.Range(0, cardList.Count);
            short cardCode = cardList[random].Code;
            short gradeCode = LeagueWeeklyInfoDataWrapper.GetData((short)LeagueWeeklyControl.League.LeagueClass).NpcCardMinGrade;
            short calssCode = (short)UnityEngine.Random.Range((int)gradeCode, 5);
            short gradeLevel = (short)UnityEngine.Random.Range(1, CardGradeDataWrapper.GetData((short)calssCode).MaxLevel + 1);
            cardEntity.card = cardCode;
            cardEntity.grade = (CardGrade)calssCode;
            cardEntity.level = gradeLevel;
            return cardEntity;
        }
    }
}
