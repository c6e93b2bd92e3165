/*
 * Keeps client-side music ranking state in static members: per-music Data objects in Map,
 * server-fetched ranking entries keyed by rank, hall-of-fame entries keyed by music code, and one
 * locally recorded top score. Open must run before Get, LoadCacheAsync or DeleteCache, because Map
 * is created there and Close sets it to null. GetRankTopHundred and GetHallOfFame replace their
 * map wholesale, set RankingEndTime, then report 1000 on success or -1000 on failure. Data wraps a
 * raw MusicRank, rebuilds a sorted MusicRanking list from it, merges newer records into it, and
 * saves or loads it as JSON per user and music code through coroutines.
 */
using Ext;
using Ext.Async;
using Ext.Unity3D;

using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;

using Quaretra.Network.Command;
using Quaretra.Network.Model.Entity;
using static Quaretra.Network.Client;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;


namespace Quaretra {
  public static class MusicRankingControl {
    /// <summary>
    /// Used as the merge limit when MigrateForMyRank folds a lone own record into the ranking.
    /// </summary>
    public static int DisplayCount = 100;
    /// <summary>
    /// 10 * 24 * 3600 = 864000 seconds, that is ten days.
    /// </summary>
    public static long RefreshSummarySeconds = 10 * 24 * 3600;
    /// <summary>
    /// 30 * 60 = 1800 seconds, that is thirty minutes.
    /// </summary>
    public static long RefreshViewSeconds = 30 * 60;

    /// <summary>
    /// Only one instance lives at a time, in TopRankInfo, so each SetPlayMusicTopRank overwrites
    /// the record for any earlier music.
    /// </summary>
    public class PlayMusicTopRank
    {
        public short musicCode;
        public int score;
        public string nickname;

        public PlayMusicTopRank()
        {

        }
    }
    /// <summary>
    /// Null until the first Open, so SetPlayMusicTopRank does nothing before then and
    /// GetPlayMusicTopScore returns 0.
    /// </summary>
    public static PlayMusicTopRank TopRankInfo { get; private set; }
    /// <summary>
    /// Keyed by each entry's rank cast to short, not by music code.
    /// </summary>
    public static Dictionary<short, RankingUserInfo> MusicRankingMap { get; private set; }
    /// <summary>
    /// Keyed by music code; holds only entries that pass the difficulty filter in
    /// UpdateHallOfFameMap.
    /// </summary>
    public static Dictionary<short, HallOfFameInfo> HallOfFameMap { get; private set; }
    public static DateTime RankingEndTime { get; private set; }

    // ========================================
    // Open/Initialize
    public static void Open()
    {
        // Closing first makes a second Open discard the previous Map; MusicRankingMap and
        // HallOfFameMap are not reset by Open or Close.
        Close();
        IsOpened = true;
        Map = new Dictionary<short, Data>();
        TopRankInfo = new PlayMusicTopRank();

    }

    // Close
    public static void Close() {
      // Calling Close twice is harmless, because the flag stops the second call.
      if (IsOpened) {
        IsOpened = false;
        Map = null;
      }
    }

    // ========================================
    // Open/Initialize
    public static bool IsOpened { get; private set; }
    /// <summary>
    /// Null while closed, and callers such as Get dereference it without a check.
    /// </summary>
    public static Dictionary<short, Data> Map { get; private set; }

    // ========================================
    // Access
    public static Data Get(short musicCode) {
      Data value = null;
      // A code with no entry returns null; if Open has not run, Map is null and this call throws.
      if (Map.TryGetValue(musicCode, out value)) {
        return value;
      }
      return null;
    }

    public static RankingUserInfo GetMusicRankingData(short code)
    {
        // Returns null while closed even if the map still holds data from an earlier session,
        // because Close does not clear it.
        if(IsOpened && MusicRankingMap != null)
        {
            RankingUserInfo value = null;
            if(MusicRankingMap.TryGetValue(code, out value))
            {
                return value;
            }
        }
        return null;
    }

    public static HallOfFameInfo GetHallOfFameData(short code)
    {
        if (IsOpened && HallOfFameMap != null)
        {
            HallOfFameInfo value = null;
            if (HallOfFameMap.TryGetValue(code, out value))
            {
                return value;
            }
        }
        return null;
    }

    public static void SetPlayMusicTopRank(short musicCode, int score, string nickname = "")
    {
        if (TopRankInfo != null)
        {
            TopRankInfo.musicCode = musicCode;
            TopRankInfo.score = score;
            TopRankInfo.nickname = nickname;
        }     
    }

    /// <summary>
    /// Returns 0 when no record exists or when the stored record belongs to another music.
    /// </summary>
    public static int GetPlayMusicTopScore(short musicCode)
    {
        int score = 0;
        if (TopRankInfo != null)
        {
            if (TopRankInfo.musicCode == musicCode)
                score = TopRankInfo.score;
        }

        return score;
    }

    public static PlayMusicTopRank GetPlayMusicTopInfo(short musicCode)
    {
        return TopRankInfo;
    }

    public static void GetRankTopHundred(short musicID, Difficult difficult, Action<int> callback) {
        // Success passes 1000 to the callback even when the response carries no ranking; failure
        // passes -1000. In both cases the server's own code is dropped.
        GameCommand.getRankTopHundred((Network.Client.NetworkHandler handle, Network.Model.Entity.MusicRanking rankingInfo) => {
            if (handle.isSucceed)
            {
                if (rankingInfo != null)
                {
                    UpdateMusicRankingMap(rankingInfo.rankingUserInfo);
                    SetRankingEndTime(rankingInfo.endTime);
                }

                if (callback != null)
                    callback(1000);
            }
            else
            {
                if (callback != null)
                    callback(-1000);
            }
        }, musicID, difficult);
    }

    /// <summary>
    /// The difficulty is both sent with the request and used afterwards to filter the returned
    /// entries.
    /// </summary>
    public static void GetHallOfFame(Difficult difficult, Action<int> callback)
        {
        GameCommand.getRankOfHonor((Network.Client.NetworkHandler handle, HallOfFame data) => {
            if (handle.isSucceed)
            {
                if (data != null)
                {
                    UpdateHallOfFameMap(data.hallOfFameInfo, difficult);
                    SetRankingEndTime(data.endTime);
                }

                if (callback != null)
                    callback(1000);
            }
            else
            {
                if (callback != null)
                    callback(-1000);
            }
        }, difficult);
    }

    /// <summary>
    /// The result must be a JArray, or the cast throws InvalidCastException; an empty array yields
    /// an empty list.
    /// </summary>
    public static List<NameCardStatistics> CreateList(object responseResult)
    {
        List<NameCardStatistics> list = new List<NameCardStatistics>();
        JArray array = (JArray)responseResult;
        // Walks the array through First and Next, so each token becomes one NameCardStatistics in
        // server order.
        for (var item = array.First; item != null; item = item.Next)
        {
            list.Add(new NameCardStatistics(item));
        }
        return list;
    }
    public static void GetStatistics(long userObjectId, Action<int, List<NameCardStatistics>> callback) {
        // Unlike the ranking requests, failure forwards the server's handle.code with a null list.
        MyRoomCommand.getStatistics((NetworkHandler handle) => {
            if (handle.isSucceed) {
                List<NameCardStatistics> list = CreateList(handle.response.result);

                if (callback != null)
                    callback(1000, list);
            } else {
                if (callback == null) return;
                callback(handle.code, null);
            }
        }, userObjectId);
    }

    /// <summary>
    /// Clears the map and refills it; two entries with the same rank make Dictionary.Add throw and
    /// leave the map partly filled.
    /// </summary>
    public static void UpdateMusicRankingMap(RankingUserInfo[] rankingUserInfo)
    {
        if (MusicRankingMap == null)
            MusicRankingMap = new Dictionary<short, RankingUserInfo>();
        MusicRankingMap.Clear();
        for (int i=0 ; i<rankingUserInfo.Length; ++i)
            MusicRankingMap.Add((short)rankingUserInfo[i].rank, rankingUserInfo[i]);
    }

    /// <summary>
    /// Keeps only music that has a chart for the requested difficulty. A difficulty other than
    /// EASY, NORMAL or HARD leaves isValid false, so the map ends up empty.
    /// </summary>
    public static void UpdateHallOfFameMap(HallOfFameInfo[] data, Difficult difficult)
    {
        if (HallOfFameMap == null)
            HallOfFameMap = new Dictionary<short, HallOfFameInfo>();
        HallOfFameMap.Clear();
        for (int i = 0; i < data.Length; i++)
        {
            bool isValid = false;
            // Despite its name, musicCode holds the music's data record, which supplies the
            // per-difficulty flags.
            MusicDataWrapper.Data musicCode = MusicDataWrapper.GetData((short)data[i].music);

            switch(difficult)
            {
                case Difficult.EASY:
                    isValid = musicCode.IsEasyMusic;
                    break;
                case Difficult.NORMAL:
                    isValid = musicCode.IsNormalMusic;
                    break;
                case Difficult.HARD:
                    isValid = musicCode.IsHardMusic;
                    break;
            }

            if (isValid)
            {
                // A repeated music code in the response makes Add throw and stops filling the map.
                if (data[i] != null)
                    HallOfFameMap.Add((short)data[i].music, data[i]);
                else
                    HallOfFameMap.Add((short)data[i].music, null);
            }
        }
    }

    public static void SetRankingEndTime(long time)
    {
        // The server value is treated as milliseconds and converted through MsToDateTime.
        RankingEndTime = time.MsToDateTime();
    }

    #region Music Ranking
    #region Load/Save Json

    #region Load Step Final ==> Check Reject + Create RankData
    /// <summary>
    /// Hands the data straight to the callback, when one is given.
    /// </summary>
    private static void LoadFinalStep(Data rankData, Action<Data> callback)
    {
        if (callback != null) {
            callback(rankData);
        }
        return;
    }
    #endregion
    #endregion

    #region Create
    /// <summary>
    /// Builds an Empty-type rank with no items, so Rebuild yields an empty List, a null WorldRanker
    /// and a null MyRanking.
    /// </summary>
    private static Data CreateEmptyRankData(short musicCode)
    {
        MusicRank newRankData = new MusicRank();
        newRankData.type = MusicRank.Type.Empty;
        newRankData.ranking = new MusicRank.Item[] { };
        return new Data(musicCode, newRankData);
    }
    #endregion

    #region Update Raw
    /// <summary>
    /// Extension helpers that copy identity fields or a score and timestamp into a raw item, which
    /// is then linked back into a Data.
    /// </summary>
    public static void UpdateUser(this MusicRank.Item item, IUser user)
    {
        item.objectId = user.objectId;
        item.nickname = user.nickname;
        item.profileCode = user.profileCode;
    }
    public static void UpdateRecord(this MusicRank.Item item, int score, long updatedAt)
    {
        item.highscore = score;
        item.updatedAt = updatedAt;
    }
    #endregion

    #region Ranking Comparer
    /// <summary>
    /// Returns 1 when the right-hand record ranks ahead and -1 when the left does, checking a
    /// higher score first, then a later updatedAt, then a larger objectID. Example: scores 950 vs
    /// 950 with updatedAt 100 vs 200 gives 1. Equal in all three gives 0.
    /// </summary>
    public static int CalcNewRanker(int l_highscore, int r_highscore, long l_updatedAt, long r_updatedAt, long l_objectID, long r_objectID)
    {
        return l_highscore < r_highscore ? 1
            : l_highscore > r_highscore ? -1
                : l_updatedAt < r_updatedAt ? 1
                    : l_updatedAt > r_updatedAt ? -1
                        : l_objectID < r_objectID ? 1
                            : l_objectID > r_objectID ? -1
                                : 0;
    }
    #endregion

    /// <summary>
    /// Raw is the source of truth and List is derived from it, so any change made through Link must
    /// be followed by Rebuild or by UpdateRaw on the matching MusicRanking.
    /// </summary>
    public class Data
    {
        /// <summary>Don't apply directly</summary>
        protected MusicRank Raw;

        // ========================================
        // Construct
        public Data(short code, MusicRank raw)
        {
            Code = code;
            Raw = raw;
            // Rebuilding here makes List, the ranks and MyRanking valid as soon as the object
            // exists; raw.ranking must not be null.
            Rebuild();
        }
        public short Code { get; private set; }
        /// <summary>
        /// Writes only the raw slot; List keeps its old MusicRanking objects until the caller
        /// resyncs them. The index must be inside Raw.ranking.
        /// </summary>
        public void Link(int itemIndex, MusicRank.Item item)
        {
            Raw.ranking[itemIndex] = item;
        }

        // ========================================
        // Access
        public MusicDataWrapper.Data Music { get { return MusicDataWrapper.GetData(Code); } }
        public List<MusicRanking> List { get; private set; }
        /// <summary>
        /// After the sort, the first element is the top entry; this is null when the ranking is
        /// empty.
        /// </summary>
        public MusicRanking WorldRanker { get { return (List != null && 0 < List.Count) ? List[0] : null; } }
        public MusicRanking MyRanking { get; set; }
        /// <summary>
        /// Replaces the user's own raw entry with the current identity, keeping score and time, and
        /// updates the existing MusicRanking in place without re-sorting, so the order stays the
        /// same.
        /// </summary>
        public void UpdateMyRankInfo_ForClient()
        {
            var rank = MyRanking;
            if (rank != null)
            {
                var item = new MusicRank.Item();
                item.UpdateUser(UserControl.Me);
                item.UpdateRecord(rank.Score, rank.UpdatedTimeMs);
                Link(rank.RawIndex, item);
                rank.UpdateRaw(item);
            }
            else
            {
                // User is not Ranker
            }
        }

        // ========================================
        // Access - Update Info
        /// <summary>表示用の情報を更新する予定時刻</summary>
        public DateTime NextUpdateTime { get { return Raw.nextUpdate.MsToDateTime(); } }
        /// <summary>フル情報かサマリ情報か</summary>
        public MusicRank.Type MusicRankType { get { return Raw.type; } }

        // ========================================
        // Manip
        public void Rebuild()
        {
            List = new List<MusicRanking>(Raw.ranking.Length);
            // Each MusicRanking remembers its unsorted index i, so Link can later write back to
            // the same raw slot after sorting.
            for (int i = 0; i < Raw.ranking.Length; ++i) { List.Add(new MusicRanking(i, Raw.ranking[i])); }
            List.Sort(Ranking.Compare);
            MyRanking = null;
            var myObjectId = UserControl.ObjectId;
            for (int i = 0; i < List.Count; ++i)
            {
                var ranking = List[i];
                // Ranks are zero-based positions in the sorted list. If several items carry the
                // user's id, the last one found becomes MyRanking.
                ranking.Rank = i;
                if (ranking.User.ObjectId == myObjectId)
                {
                    MyRanking = ranking;
                }
            }
        }

        // ========================================
        // Manip - Migrate Data
        public void Migrate(Data data)
        {
            // Merges the other data's raw items, limited by that data's list count, and then
            // rebuilds the derived list.
            Raw.Migrate(data.Raw, data.List.Count);
            Rebuild();
        }
        /// <summary>
        /// With an existing own entry, the new record replaces it only when CalcNewRanker returns
        /// 1. Example: own 900 vs new 950 gives 1, so the slot is overwritten and rebuilt; own 950
        /// vs new 900 gives -1, and nothing changes.
        /// </summary>
        public void MigrateForMyRank(MusicRanking differenceMyRanking)
        {
            if (MyRanking != null)
            {
                var highest = MyRanking;
                int res = CalcNewRanker(
                    highest.Score, differenceMyRanking.Score,
                    highest.UpdatedTimeMs, differenceMyRanking.UpdatedTimeMs,
                    highest.User.ObjectId, differenceMyRanking.User.ObjectId
                );
                if (res == 1)
                {
                    var item = new MusicRank.Item();
                    item.UpdateUser(differenceMyRanking.User.Entity);
                    item.UpdateRecord(differenceMyRanking.Score, differenceMyRanking.UpdatedTimeMs);
                    Link(highest.RawIndex, item);
                    Rebuild();
                }
            }
            else
            {
                // With no own entry, the record is wrapped in a one-item Summary rank and merged
                // under the DisplayCount limit.
                var item = new MusicRank.Item();
                item.UpdateUser(differenceMyRanking.User.Entity);
                item.UpdateRecord(differenceMyRanking.Score, differenceMyRanking.UpdatedTimeMs);

                var rankData = new MusicRank();
                rankData.ranking = new MusicRank.Item[] { item };
                rankData.type = MusicRank.Type.Summary;
                // Carries over the current next-update time, so the merge keeps this data's
                // schedule.
                rankData.nextUpdate = NextUpdateTime.DateTimeToUnixTimeMs();

                Raw.Migrate(rankData, DisplayCount);
                Rebuild();
            }
        }

        // ========================================
        // Save/Load
        private class JsonCache
        {
            public short code;
            public MusicRank rankDataRaw;
        }

        // ========================================
        // Save/Load - Save
        public void SaveCacheAsync(CancellableSignal signal, Action callback)
        {
            var cache = new JsonCache();
            cache.code = Code;
            cache.rankDataRaw = Raw;

            // One file per user and music: for user 42 and code 7 this is PATH_FOLDER_DATA +
            // "42/7.json".
            string filePath = string.Format("{0}{1}/{2}.json", AssetPathControl.PATH_FOLDER_DATA, UserControl.ObjectId, Code);

            CoroutineTaskManager.AddTask(OnSave(signal, cache, filePath, callback));
        }
        /// <summary>
        /// Creating the folder, serializing and writing each run one frame apart. An exception at
        /// any step calls the callback and stops; a cancellation between steps stops without
        /// calling it.
        /// </summary>
        private static IEnumerator OnSave(CancellableSignal signal, JsonCache cache, string path, Action callback)
        {
            try
            {
                string dir = Path.GetDirectoryName(path);
                if (!Directory.Exists(dir))
                {
                    Directory.CreateDirectory(dir);
                }
            }
            catch (Exception)
            {
                if (callback != null) { callback(); }
                yield break;
            }
            yield return null;
            if (CancellableSignal.IsCanceled(signal)) { yield break; }

            string jsonText = null;
            try
            {
                jsonText = JsonConvert.SerializeObject(cache);
            }
            catch (Exception)
            {
                if (callback != null) { callback(); }
                yield break;
            }
            yield return null;
            if (CancellableSignal.IsCanceled(signal)) { yield break; }

            if (jsonText != null)
            {
                try
                {
                    // Replaces any existing file for this user and music.
                    File.WriteAllText(path, jsonText, Encoding.UTF8);
                }
                catch (Exception)
                {
                    if (callback != null) { callback(); }
                    yield break;
                }
                yield return null;
                if (CancellableSignal.IsCanceled(signal)) { yield break; }
            }

            // Reached only after every step succeeds, yet a failure above invokes the same
            // parameterless callback, so callers cannot tell the two apart.
            if (callback != null) { callback(); }
        }

        // ========================================
        // Save/Load - Load
        public static void LoadCacheAsync(CancellableSignal signal, short musicCode, Action<Data> callback)
        {
            string filePath = string.Format("{0}{1}/{2}.json", AssetPathControl.PATH_FOLDER_DATA, UserControl.ObjectId, musicCode);
            // A missing file answers null synchronously; otherwise the answer arrives later from
            // the coroutine.
            if (File.Exists(filePath))
            {
                CoroutineTaskManager.AddTask(OnLoad(signal, musicCode, filePath, callback));
                return;
            }
            else
            {
                if (callback != null) { callback(null); }
            }
        }
        /// <summary>
        /// Returns null on a read or parse failure, and also when Map already holds data for this
        /// code. In that case the file is ignored and null is sent one frame later. Cancellation at
        /// any yield ends the coroutine without a callback.
        /// </summary>
        private static IEnumerator OnLoad(CancellableSignal signal, short musicCode, string path, Action<Data> callback)
        {
            if (CancellableSignal.IsCanceled(signal)) { yield break; }

            string jsonText = null;
            try
            {
                jsonText = File.ReadAllText(path, Encoding.UTF8);
            }
            catch (Exception)
            {
                if (callback != null) { callback(null); }
                yield break;
            }
            yield return null;
            if (CancellableSignal.IsCanceled(signal)) { yield break; }

            if (jsonText != null)
            {
                JsonCache cache = null;
                try
                {
                    cache = JsonConvert.DeserializeObject<JsonCache>(jsonText);
                }
                catch (Exception)
                {
                    if (callback != null) { callback(null); }
                    yield break;
                }
                yield return null;
                if (CancellableSignal.IsCanceled(signal)) { yield break; }

                Data rankData = null;
                if (cache != null)
                {
                    rankData = MusicRankingControl.Get(musicCode);
                    yield return null;
                    if (CancellableSignal.IsCanceled(signal)) { yield break; }

                    if (rankData == null)
                    {
                        rankData = new Data(musicCode, cache.rankDataRaw);
                        yield return null;
                        if (CancellableSignal.IsCanceled(signal)) { yield break; }

                        // Checked again because other code may add this code to Map during the
                        // frames yielded above.
                        if (!MusicRankingControl.Map.ContainsKey(musicCode))
                        { MusicRankingControl.Map.Add(musicCode, rankData); }
                        yield return null;
                        if (CancellableSignal.IsCanceled(signal)) { yield break; }

                        if (callback != null) { callback(rankData); }
                        yield break;
                    }
                }
            }
            yield return null;
            if (CancellableSignal.IsCanceled(signal)) { yield break; }

            if (callback != null) { callback(null); }
        }
        /// <summary>
        /// Errors while deleting the file are swallowed, and the Map entry is removed even when no
        /// file exists; Map must be non-null.
        /// </summary>
        public static void DeleteCache(short code) {
            string filePath = string.Format("{0}{1}/{2}.json", AssetPathControl.PATH_FOLDER_DATA, UserControl.ObjectId, code);
            if (File.Exists(filePath))
            {
                try { File.Delete(filePath); }
                catch (Exception) { }
            }
            MusicRankingControl.Map.Remove(code);
        }
    }

    /// <summary>
    /// Keeps RawIndex so a sorted entry can still be matched to its slot in the owning Data's raw
    /// array.
    /// </summary>
    public class MusicRanking : Ranking
    {
        public MusicRanking(int rawIndex, MusicRank.Item raw) : base(raw)
        {
            RawIndex = rawIndex;
            UpdateRaw(raw);
        }
        public int RawIndex { get; set; }
        /// <summary>
        /// Refreshes time, user and score from a raw item; used after Link so the list entry
        /// matches the raw slot.
        /// </summary>
        public void UpdateRaw(MusicRank.Item raw)
        {
            UpdatedAt = new RankingTime(raw);
            UpdateUser(raw);
            Score = raw.highscore;
        }
    }
  #endregion
}
}
