/*
 * Keeps the static state for a song selection screen: the tracks shown for one album and
 * difficulty in a fixed order, and the ranking of the selected track. Open resets that state,
 * UpdateDisplayList fills it from MusicDataWrapper.Map, and GetDisplayData reads it by position.
 * Other helpers decide whether a track counts for a running schedule mission and which album and
 * headphone cost apply. DownloadMusic fetches a track's files in a coroutine that reports
 * progress.
 */
namespace Quaretra
{
    using Ext.Async;
    using Ext.Unity3D;
    using Ext.Unity3D.Cdn;
    using System;
    using System.Collections;
    using System.Collections.Generic;

    using Network.Command;
    using Network.Model.Entity;
    using Ext;

    public class SelectMusicControl
    {
        private static bool forcedSelectMusicInfo;

        public static bool IsOpened { get; private set; }
        public static List<MusicDataWrapper.Data> DisplayList { get; private set; }
        public static MusicRanking SelectMusicRanking { get; private set; }

        public static int PassTicketCost = 20;

        /// <summary>
        /// Only stored and returned here; no code in this class reads it.
        /// </summary>
        public static bool ForcedSelectMusicInfo
        {
            get
            {
                return forcedSelectMusicInfo;
            }
            set
            {
                forcedSelectMusicInfo = value;
            }
        }

        /// <summary>
        /// Calls Close first so reopening drops the old list, then starts with an empty list and a
        /// fresh ranking; GetDisplayData returns null until this has run.
        /// </summary>
        public static void Open()
        {
            Close();
            IsOpened = true;
            DisplayList = new List<MusicDataWrapper.Data>();
            SelectMusicRanking = new MusicRanking();
        }

        /// <summary>
        /// Only clears the list while open, so a second call does nothing; SelectMusicRanking is
        /// kept as it is.
        /// </summary>
        public static void Close()
        {
            if (IsOpened)
            {
                IsOpened = false;
                DisplayList = null;
            }
        }

        /// <summary>
        /// orderindex is a position in the sorted DisplayList, not a track code, and must be within
        /// the list's range while open; while closed the result is null.
        /// </summary>
        public static MusicDataWrapper.Data GetDisplayData(short orderindex)
        {
            MusicDataWrapper.Data result = null;
            if (IsOpened)
            {
                result = DisplayList[orderindex];
            }
            return result;
        }

        /// <summary>
        /// Rebuilds DisplayList with the tracks of the given album that have a chart at the given
        /// difficulty, then orders them by Index. Nothing happens unless MusicDataWrapper is open.
        /// The list is recreated if null, so this also runs when this class is not open. A
        /// difficulty other than EASY, NORMAL or HARD matches no track and leaves the list empty.
        /// </summary>
        public static void UpdateDisplayList(int albumcode, Difficult difficult)
        {
            if (MusicDataWrapper.IsOpened)
            {
                if (DisplayList == null)
                {
                    DisplayList = new List<MusicDataWrapper.Data>();
                }
                DisplayList.Clear();
                var enumerator = MusicDataWrapper.Map.GetEnumerator();
                while (enumerator.MoveNext())
                {
                    // An entry that throws while being read is skipped, and the rest are still
                    // scanned.
                    try
                    {
                        MusicDataWrapper.Data data = enumerator.Current.Value;

                        bool isDifficult = false;
                        switch (difficult)
                        {
                            case Difficult.EASY: isDifficult = data.IsEasyMusic; break;
                            case Difficult.NORMAL: isDifficult = data.IsNormalMusic; break;
                            case Difficult.HARD: isDifficult = data.IsHardMusic; break;
                            default: break;
                        }

                        if (data.AlbumCode == albumcode && isDifficult)
                        {
                            DisplayList.Add(data);
                        }
                    }
                    catch (Exception) { }
                }

                // Sorts ascending by Index, so tracks with Index 5, 2 and 9 end up as 2, 5, 9;
                // these are the positions GetDisplayData uses.
                DisplayList.Sort((l, r) => l.Index < r.Index ? -1 : l.Index > r.Index ? 1 : 0);
            }
        }

        /// <summary>
        /// Returns true when any schedule in progress has a mission whose conditions match this
        /// track. Type 0 needs only an album condition equal to the track's album. Type 1 needs
        /// that album condition plus a level condition equal to the difficulty's enum value. Type 7
        /// works like type 1 but uses a music condition equal to the track code in place of the
        /// album. Other types, and schedules not in progress, never match.
        /// </summary>
        public static bool IsDaily(short musicCode, Difficult difficult)
        {
            List<Schedule> list = ScheduleControl.DisplayList;
            MusicDataWrapper.Data data = MusicDataWrapper.GetData(musicCode);
            bool daily = false;
            for (int i = 0; i < list.Count; i++)
            {
                // Reset for each schedule, so the album and level conditions must both come from
                // the same mission, in any order.
                bool bAlbum = false;
                bool bDifficult = false;
                if (list[i].Status == ScheduleStatus.PROGRESS)
                {
                    switch (list[i].Type)
                    {
                        case 0:
                            var enumerator = list[i].MissionData.Conditions.GetEnumerator();
                            while (enumerator.MoveNext())
                            {
                                KeyValuePair<string, int> condition = enumerator.Current;
                                switch (condition.Key)
                                {
                                    case "album":
                                        if (condition.Value == data.Album.Code)
                                        {
                                            daily = true;
                                        }
                                        break;
                                    default:
                                        break;
                                }
                            }

                            break;

                        case 1:
                            var enumerator2 = list[i].MissionData.Conditions.GetEnumerator();
                            while (enumerator2.MoveNext())
                            {
                                KeyValuePair<string, int> condition = enumerator2.Current;
                                switch (condition.Key)
                                {
                                    case "album":
                                        if (condition.Value == data.Album.Code)
                                        {
                                            bAlbum = true;
                                        }
                                        break;
                                    case "level":
                                        if (condition.Value == (int)difficult)
                                        {
                                            bDifficult = true;
                                        }
                                        break;
                                    default:
                                        break;
                                }

                                if (bAlbum && bDifficult)
                                {
                                    daily = true;
                                }
                            }

                            break;

                        case 7:
                            var enumerator3 = list[i].MissionData.Conditions.GetEnumerator();
                            while (enumerator3.MoveNext())
                            {
                                KeyValuePair<string, int> condition = enumerator3.Current;
                                switch (condition.Key)
                                {
                                    case "music":
                                        if (condition.Value == data.Code)
                                        {
                                            // For this type bAlbum records a track match rather
                                            // than an album match.
                                            bAlbum = true;
                                        }
                                        break;
                                    case "level":
                                        if (condition.Value == (int)difficult)
                                        {
                                            bDifficult = true;
                                        }
                                        break;
                                    default:
                                        break;
                                }

                                if (bAlbum && bDifficult)
                                {
                                    daily = true;
                                }
                            }

                            break;
                        default:
                            break;
                    }
                }
            }
            return daily;
        }

        /// <summary>
        /// Builds a new album with GetAppointMusicAlbumData only when the weekly league's appointed
        /// track is open, equals musicCode and is limited by theme. In every other case it returns
        /// the player's own album from InventoryControl.
        /// </summary>
        public static Album GetAlbumData(AlbumDataWrapper.Data albumData, short musicCode)
        {
            if (LeagueWeeklyControl.IsAppointMusicOpen && LeagueWeeklyControl.AppointMusicID == musicCode && LeagueWeeklyControl.IsAppointMusicLimitTheme)
            {
                Album appointMusicAlbum = GetAppointMusicAlbumData(albumData);
                return appointMusicAlbum;
            }

            return InventoryControl.GetAlbum(albumData.Code);
        }

        /// <summary>
        /// Starts OnDownloadMusic on CoroutineTaskManager and returns at once. The returned signal
        /// is the same object the coroutine checks with CancellableSignal.IsCanceled each frame.
        /// </summary>
        public static CancellableSignal DownloadMusic(MusicDataWrapper.Data data, Func<bool> isDownload, Action<float, bool, bool> callback)
        {
            CancellableSignal ret = new CancellableSignal(() => !AssetControl.IsOpened, null, 1);
            CoroutineTaskManager.AddTask(OnDownloadMusic(ret, isDownload, data, callback));
            return ret;
        }

        /// <summary>
        /// Waits one frame at a time until isDownload returns true, then loads the background
        /// image, the sound and one sequence file per available difficulty together. While loading,
        /// the callback gets the progress with false, false. At the end it gets the progress, true,
        /// and whether any file failed.
        /// </summary>
        private static IEnumerator OnDownloadMusic(CancellableSignal signal, Func<bool> isDownload, MusicDataWrapper.Data data, Action<float, bool, bool> callback)
        {
            while (!isDownload())
            {
                yield return null;
            }

            bool isFailed = false;
            WWWFileWaiting waiter = new WWWFileWaiting();
            // Shared by every file load. Any unsuccessful result sets isFailed, which the wait
            // loop checks after each frame.
            WWWFile.OnResultCallback errCheckerCallback = (ret) =>
            {
                if (!ret.Value.IsSucceed)
                {
                    isFailed = true;
                }
            };

            // For example, a track with only easy and hard charts gives four paths: background,
            // sound, easy sequence and hard sequence.
            List<WWWFile.DownloadPath> paths = new List<WWWFile.DownloadPath>();
            paths.Add(data.BackgroundImagePath);
            paths.Add(data.SoundDownloadPath);

            if (data.IsEasyMusic)
            {
                paths.Add(data.SeqDownloadPathEasy);
            }

            if (data.IsNormalMusic)
            {
                paths.Add(data.SeqDownloadPathNormal);
            }

            if (data.IsHardMusic)
            {
                paths.Add(data.SeqDownloadPathHard);
            }

            for (int i = 0, j = paths.Count; i < j; i++)
            {
                WWWFile.DownloadPath path = paths[i];
                // A track may lack a path, so null entries are left out of the waiter.
                if (path != null)
                {
                    waiter.Add(WWWFile.LoadFrom_File_or_Location(path.Type(), path.FilePath(), path.Version(), path.Locations(), 50u, WWWFile.ORDER.ANY, errCheckerCallback));
                }
            }

            waiter.Start();
            while (!waiter.IsDone)
            {
                yield return null;

                // Cancellation ends the coroutine without the final callback. A failure instead
                // breaks out of the loop and still reaches the final callback.
                if (CancellableSignal.IsCanceled(signal))
                {
                    waiter.Cancel();
                    yield break;
                }

                if (isFailed)
                {
                    waiter.Cancel();
                    break;
                }

                // Progress is reported after the yield, so the frame in which the waiter finishes
                // still gets one in-progress call before the final one.
                if (callback != null)
                {
                    callback(waiter.Progress, false, false);
                }
            }

            if (callback != null)
            {
                callback(waiter.Progress, true, isFailed);
            }
        }

        public static void SetSelectMusicRanking(MusicRanking ranking)
        {
            SelectMusicRanking = ranking;
        }

        public static RankingUserInfo GetSelectMusicTopInfo()
        {
            // Index 0 of the ranking's user list holds the top entry; null when that slot is
            // empty.
            if (SelectMusicRanking.rankingUserInfo[0] != null)
            {
                return SelectMusicRanking.rankingUserInfo[0];
            }

            return null;
        }

        public static RankingUserInfo GetSelectMusicMyInfo()
        {
            // Index 1 holds the player's own entry; the length check makes a one-entry list return
            // null.
            if (SelectMusicRanking.rankingUserInfo.Length > 1 && SelectMusicRanking.rankingUserInfo[1] != null)
            {
                return SelectMusicRanking.rankingUserInfo[1];
            }

            return null;
        }

        public static Album GetAppointMusicAlbumData(AlbumDataWrapper.Data albumData)
        {
            // Builds a new Album from the album data and InventoryControl's whole card map,
            // passing true, instead of reading the player's stored album.
            Album appointMusicAlbum = new Album(albumData, InventoryControl.CardMap, true);

            return appointMusicAlbum;
        }

        /// <summary>
        /// While the discount headphone event is open, its value replaces the track's normal cost.
        /// An event value of 0 falls back to MusicDataWrapper.PlayHeadphoneCount, so an event value
        /// of 3 gives 3 and a value of 0 gives the track's own count.
        /// </summary>
        public static int GetPlayHeadphoneCount(short code, Difficult difficult)
        {
            int headphoneCount = 0;
            if (GameEventControl.IsOpenGameEvent(GameEventType.DISCOUNT_HEADPHONE))
            {
                headphoneCount = GameEventControl.GetGameEventValue(GameEventType.DISCOUNT_HEADPHONE);

                if (headphoneCount == 0)
                {
                    headphoneCount = MusicDataWrapper.PlayHeadphoneCount(code, difficult);
                }
            }
            else
            {
                headphoneCount = MusicDataWrapper.PlayHeadphoneCount(code, difficult);
            }

            return headphoneCount;
        }
    }
}
