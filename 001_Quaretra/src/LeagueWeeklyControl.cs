/*
 * Holds the local player's weekly league state as static data. Server ranking models become a
 * sorted LeagueWeeklyInfo of fixed size, and helper queries read it for popups, appointed-music
 * checks and rank-change arrows. GetRank drives the main flow. It is throttled by IsRequestGetRank
 * through LastRequestTime, opens the control on the first success and replaces League afterwards,
 * then raises the speech-bubble flag and broadcasts an update. GetReward fetches settled results,
 * registers and queues the rewards, and builds a Reward whose ranking table is built like
 * LeagueWeeklyInfo's. Most queries dereference League and its MyRanking, so they need a successful
 * Open or UpdateLeague first.
 */
using Ext;
using Ext.Event;
using Ext.Collection.AntiGC;
using Quaretra.Network.Command;
using static Quaretra.Network.Client;
using Quaretra.Network.Model.Entity;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Quaretra
{
    public class LeagueWeeklyControl
    {
		/// <summary>
		/// Ranking tables always hold exactly this many slots, and GetRankingChangeState uses it to
		/// find where the demotion zone begins.
		/// </summary>
		public static int MaxCount = 20;
		/// <summary>
		/// Minimum gap in seconds between rank requests, checked by IsRequestGetRank.
		/// </summary>
		public static int RefreshTime = 10;
		/// <summary>
		/// Set to the current time only on a successful GetRank response.
		/// </summary>
		public static DateTime LastRequestTime = SystemExtension.DateNone;

		/// <summary>
		/// Close resets the speech-bubble flag and both class flags together.
		/// </summary>
		private static bool isSpeechBubble = false;
		private static bool isSetHighestClass = false;
		private static bool isSetLowestClass = false;
		private static LeagueWeeklyClass lowestLeagueClass = LeagueWeeklyClass.CLASS_BRONZE_1;
		private static LeagueWeeklyClass highestLeagueClass = LeagueWeeklyClass.CLASS_GOLD_3;

		public static DateTime LeagueWeeklyPopupCloseTime
		{
			get
			{
				// The close time is stored as a millisecond Unix timestamp string. A missing key
				// falls back to DateTime.MinValue, and a non-numeric stored value makes long.Parse
				// throw.
				var unixTimeString = PlayerPrefs.GetString( string.Format( "league_weekly_close_time" ) );
				if ( string.IsNullOrEmpty( unixTimeString ) ) { unixTimeString = TimeExtension.DateTimeToUnixTimeMsString(DateTime.MinValue) ; }

				var date = TimeExtension.MsToDateTime( long.Parse( unixTimeString ) );

				return date;
			}
			set { PlayerPrefs.SetString( string.Format( "league_weekly_close_time" ), TimeExtension.DateTimeToUnixTimeMsString(value) ); }
		}

		public static DateTime AppointMusicPopupLastOpenTime
		{
			get
			{
				// Uses the same storage scheme as LeagueWeeklyPopupCloseTime, under its own key.
				var UnixTimeString = PlayerPrefs.GetString( string.Format( "appoint_music_last_open_time" ) );
				if ( string.IsNullOrEmpty( UnixTimeString ) ) { UnixTimeString = TimeExtension.DateTimeToUnixTimeMsString(DateTime.MinValue); }

				DateTime date = TimeExtension.MsToDateTime( long.Parse( UnixTimeString ) );

				return date;
			}
			set { PlayerPrefs.SetString( string.Format( "appoint_music_last_open_time" ), TimeExtension.DateTimeToUnixTimeMsString(value) ); }
		}

		public static bool IsOpenAppointMusicPopup
		{
			get
			{
				// Compares calendar dates only (day, month, year) and needs League to be set. The
				// stored value is re-read and parsed from PlayerPrefs for each comparison.
				DateTime leageEndTime = League.EndTime;
				if( leageEndTime.Day != AppointMusicPopupLastOpenTime.Day ||
					leageEndTime.Month != AppointMusicPopupLastOpenTime.Month ||
					leageEndTime.Year != AppointMusicPopupLastOpenTime.Year)
				{
					return true;
				}

				return false;
			}
		}

		public static bool IsOpenLeagueWeeklyPopup
		{
			get
			{
				// Only day and month are compared. The popup therefore counts as closed for the
				// rest of the date it was closed on; for example, closed on the 5th, it opens
				// again from the 6th.
				DateTime now_time = TimeControl.CurrentTime;
				if( now_time.Day != LeagueWeeklyPopupCloseTime.Day ||
					now_time.Month != LeagueWeeklyPopupCloseTime.Month )
				{
					return true;
				}

				return false;
			}
		}

		public static bool IsAppointMusicOpen
		{
			// A MusicID of -1 or lower means no appointed music, since only values above -1 count
			// as open.
			get { return League.MyRanking.Record.AppointRecord.MusicID > -1 ? true : false; }
		}

		public static short AppointMusicID
		{
			get { return League.MyRanking.Record.AppointRecord.MusicID; }
		}

		public static bool IsAppointMusicLimitTheme
		{
			// Theme follows the same convention: only values above -1 count as a limiting theme.
			get { return League.MyRanking.Record.AppointRecord.Theme > -1 ? true : false; }
		}

		public static short AppointThemeID
		{
			get { return League.MyRanking.Record.AppointRecord.Theme; }
		}

        public static LeagueWeeklyControl.LeagueWeeklyInfo League { get; private set; }
        public static void Open(LeagueWeekly ranking)
        {
            // Close runs first so flags from a previous session are cleared before the new league
            // is installed.
            Close();
            IsOpened = true;
            League = new LeagueWeeklyInfo(ranking);
			TrackingControl.SetCustomCohort(3, League.ClassName );
        }
        public static bool IsOpened { get; private set; }
        public static void Close()
        {
            // Guarded by IsOpened, so calling Close twice or before Open does nothing.
            if (IsOpened)
            {
                League = null;
                IsOpened = false;
				isSpeechBubble = false;
				isSetLowestClass = false;
				isSetHighestClass = false;
            }
        }

		public static void ClearLeague()
		{
			// Unlike Close, this leaves IsOpened and the flags untouched.
			if( League != null )
			{
				League = null;
			}
		}

        public static void UpdateLeague(LeagueWeekly ranking, Action callback)
        {
            // Replaces League without going through Close, so IsOpened and the flags keep their
            // values. The callback is passed through the constructor to NpcControl.SetupNpc.
            League = new LeagueWeeklyInfo(ranking, callback);
			TrackingControl.SetCustomCohort(3, League.ClassName );
        }

        public static bool IsReward(DateTime now)
        {
            // Settlement is due once the end time is reached: an end of 00:00 and now of 00:00
            // already returns true. Needs League to be set.
            return League.EndTime <= now;
        }

		public static int GetMyLeagueRanking()
		{
			if( League != null )
			{
				// Rank is stored zero-based, so first place reports 1. A result of 0 means no
				// league is loaded.
				return League.MyRanking.Rank + 1;
			}

			return 0;
		}

		public static LeagueWeeklyClass LowestLeagueClass
		{
			get
			{
				// While isSetLowestClass is false, each read recomputes the class from the data
				// table and replaces any value assigned through the setter.
				if( !isSetLowestClass )
				{
					lowestLeagueClass = GetLowestLeagueClass();
				}
				return lowestLeagueClass;
			}
			set 
			{
				lowestLeagueClass = value;
			}
		}

		public static LeagueWeeklyClass HighestLeagueClass
		{
			get
			{
				// Same recompute-on-read behaviour as LowestLeagueClass, driven by
				// isSetHighestClass.
				if( !isSetHighestClass )
				{
					highestLeagueClass = GetHighestLeagueClass();
				}
				return highestLeagueClass;
			}
			set 
			{
				highestLeagueClass = value;
			}
		}

		public static LeagueWeeklyClass GetLowestLeagueClass()
		{
			// Returns the first table entry with Degrade equal to 0, in the dictionary's
			// enumeration order, or CLASS_GOLD_3 when none matches. An exception on one entry is
			// swallowed and the scan moves on.
			LeagueWeeklyClass lowesetLeagueClass = LeagueWeeklyClass.CLASS_GOLD_3;
			Dictionary<short, LeagueWeeklyInfoDataWrapper.Data>.Enumerator iter = LeagueWeeklyInfoDataWrapper.Map.GetEnumerator();
			while (iter.MoveNext()) {
				try
				{
					LeagueWeeklyInfoDataWrapper.Data data = iter.Current.Value;
					if (data.Degrade == 0)
					{
						lowesetLeagueClass = (LeagueWeeklyClass)data.Code;
						return lowesetLeagueClass;
					}
				}
				catch (Exception)
				{
					
				}
			}
			return lowesetLeagueClass;
		}

		public static LeagueWeeklyClass GetHighestLeagueClass()
		{
			// Mirrors GetLowestLeagueClass, matching the first entry with Promote equal to 0 and
			// also falling back to CLASS_GOLD_3.
			LeagueWeeklyClass highestLeagueClass = LeagueWeeklyClass.CLASS_GOLD_3;
			Dictionary<short, LeagueWeeklyInfoDataWrapper.Data>.Enumerator iter = LeagueWeeklyInfoDataWrapper.Map.GetEnumerator();
			while (iter.MoveNext()) {
				try
				{
					LeagueWeeklyInfoDataWrapper.Data data = iter.Current.Value;
					if (data.Promote == 0)
					{
						highestLeagueClass = (LeagueWeeklyClass)data.Code;
						return highestLeagueClass;
					}
				}
				catch (Exception)
				{
					
				}
			}
			return highestLeagueClass;
		}

		public static bool IsSpeechBubble
		{
			get { return isSpeechBubble; }
			set
			{
				if( isSpeechBubble != value )
				{
					isSpeechBubble = value;
				}

				// The broadcast fires on every assignment, even when the value does not change, so
				// listeners refresh on each set.
				BroadcastTunnel<string, object[]>.Notify( "com.quaretra.update.speech", null );
			}
		}

		/// <summary>
		/// Direction shown for a ranking relative to the promotion and demotion zones of the
		/// current league.
		/// </summary>
		public enum RankState
		{
			Up,
			Freeze,
			Down,
		}

		public static RankState GetRankingChangeState(Ranking ranking)
		{
			// Zones use zero-based ranks. With MaxCount 20, Promote 3 and Degrade 4, ranks 0 to 2
			// are Up, 3 to 15 Freeze and 16 to 19 Down. A zero score gives Down in every zone.
			var state = RankState.Freeze;

			if( ranking.Rank < LeagueWeeklyControl.League.Promote )
			{
				state = ranking.Score == 0 ? RankState.Down : RankState.Up;
			}
			else if( ranking.Rank < MaxCount - LeagueWeeklyControl.League.Degrade )
			{
				state = ranking.Score == 0 ? RankState.Down : RankState.Freeze;
			}
			else
			{
				state = ranking.Score == 0 ? RankState.Down : RankState.Down;
			}

			// A league with no demotion slots turns every Down into Freeze, including zero-score
			// entries.
			if( state == RankState.Down && LeagueWeeklyControl.League.Degrade == 0 )
			{
				state = RankState.Freeze;
			}

			return state;
		}

		public static bool IsRequestGetRank()
		{
			// With the last request at 12:00:00 and RefreshTime 10, this returns true only after
			// 12:00:10, because the comparison is strict.
			var canRequestTime = LastRequestTime.AddSeconds( RefreshTime );
			var now = TimeControl.CurrentTime;

			if( canRequestTime < now )
			{
				return true;
			}

			return false;
		}

        /// <summary>
        /// Snapshot of one weekly league: class data from LeagueWeeklyInfoDataWrapper plus a
        /// ranking table of exactly MaxCount entries.
        /// </summary>
        public class LeagueWeeklyInfo
        {
            public LeagueWeeklyInfo(LeagueWeekly model, Action callback = null)
            {
                LeagueClass = model.leagueClass;
                EndTime = TimeExtension.MsToDateTime(model.endAt);
                // Degrade, Promote, name and colour come from the data table, keyed by the league
                // class code.
                LeagueWeeklyInfoDataWrapper.Data data = LeagueWeeklyInfoDataWrapper.GetData((short)model.leagueClass);
                Degrade = data.Degrade;
                Promote = data.Promote;
                ClassName = data.ClassName;
                ClassColor = data.ClassColor;

                var rankingList = new List<WeeklyRanking>();
                for (var i = 0; i < model.ranking.Length; i++)
                {
                    var raw = model.ranking[i];
                    // Null entries from the server are dropped before sorting.
                    if (raw == null) continue;
                    rankingList.Add(new WeeklyRanking(raw));
                }

                // After sorting, list position becomes the rank, overwriting the rank set from the
                // raw entry.
                rankingList.Sort(Ranking.Compare);

                RankingList = new FastArray<WeeklyRanking>(MaxCount, MaxCount);
                for (var i = 0; i < rankingList.Count; i++)
                {
                    var index = i;
                    if (rankingList[i].IsMe)
                    {
                        // MyRanking stays null if no entry is flagged IsMe; the matching entry is
                        // refreshed with the local user's data.
                        MyRanking = rankingList[i];
                        MyRanking.UpdateUser(UserControl.Me);
                    }
                    RankingList[index] = rankingList[i];
                    RankingList[index].Rank = index;
                }

                // Empty slots are filled with placeholders carrying only their index, so every
                // slot is non-null for SetupNpc. For example, 14 real entries leave slots 14 to 19
                // as placeholders.
                for (var i = 0; i < MaxCount; ++i)
                {
                    var ranking = RankingList[i];
                    RankingList[i] = ranking == null ? new WeeklyRanking(i) : ranking;
                }

                // The callback is not invoked here; it is handed to NpcControl.SetupNpc together
                // with the full table and the promotion count.
                NpcControl.SetupNpc(RankingList.ToArray(), MaxCount, NpcControl.TYPE.Weekly, Promote, callback);
            }

            public LeagueWeeklyClass LeagueClass { get; set; }
            public DateTime EndTime { get; private set; }
            public short Degrade { get; private set; }
            public short Promote { get; private set; }
            public string ClassName { get; private set; }
            public Color32 ClassColor { get; private set; }

            public WeeklyRanking MyRanking { get; private set; }
            public FastArray<WeeklyRanking> RankingList { get; private set; }
        }

        public class WeeklyRanking : Ranking
        {
            /// <summary>
            /// Placeholder used for empty table slots.
            /// </summary>
            public WeeklyRanking(int rank)
            {
                Rank = rank;
            }
            public WeeklyRanking(LeagueWeeklyRanking raw)
                :base(raw)
            {
                UpdatedAt = new RankingTime(raw);
                Record = new RankingRecord(raw);
                // The weekly score is the record's total score.
                Score = Record.TotalScore;
            }
        }

        /// <summary>
        /// Ranking entry for settled results. Unlike WeeklyRanking, it carries no RankingRecord and
        /// takes its score from the raw totalScore.
        /// </summary>
        public class RewardRanking : Ranking
        {
            public RewardRanking(int rank)
            {
                Rank = rank;
            }
            public RewardRanking(LeagueWeeklyReward.Ranking raw)
                : base(raw)
            {
                UpdatedAt = new RankingTime(raw);
                Score = raw.totalScore;
            }
        }

        /// <summary>
        /// Settled weekly results: the reward list plus a final ranking table built the same way as
        /// LeagueWeeklyInfo's, without refreshing the local user's entry.
        /// </summary>
        public class Reward
        {
            private LeagueWeeklyReward model;
            public Reward(LeagueWeeklyReward model, Action callback)
            {
                this.model = model;

                ProvideList = new List<RecentProvide>();
                for (var i = 0; i < model.reward.Count; i++)
                {
                    var raw = model.reward[i];
                    // Null reward entries are skipped; the rest are added as they are, with no
                    // conversion.
                    if (raw == null) continue;
                    ProvideList.Add(raw);
                }

                var rankingList = new List<RewardRanking>();
                for (var i = 0; i < model.ranking.Length; i++)
                {
                    var raw = model.ranking[i];
                    if (raw == null) continue;
                    rankingList.Add(new RewardRanking(raw));
                }

                rankingList.Sort(Ranking.Compare);

                RankingList = new FastArray<RewardRanking>(MaxCount, MaxCount);
                for (var i = 0; i < rankingList.Count; i++)
                {
                    var index = i;
                    if (rankingList[i].IsMe)
                    {
                        MyRanking = rankingList[i];
                    }
                    RankingList[index] = rankingList[i];
                    RankingList[index].Rank = index;
                }

                for (var i = 0; i < MaxCount; ++i)
                {
                    var ranking = RankingList[i];
                    RankingList[i] = ranking == null ? new RewardRanking(i) : ranking;
                }

                // Reads Promote from the current League, so LeagueWeeklyControl.League must still
                // be set when a Reward is built.
                NpcControl.SetupNpc(RankingList.ToArray(), MaxCount, NpcControl.TYPE.Weekly, LeagueWeeklyControl.League.Promote, callback);
            }

            /// <summary>
            /// Both class properties read and write straight through to the wrapped model.
            /// </summary>
            public LeagueWeeklyClass LeagueClass
            {
                get { return model.leagueClass; }
                set { model.leagueClass = value; }
            }

            public LeagueWeeklyClass UpdateClass
            {
                get { return model.updateClass; }
                set { model.updateClass = value; }
            }

            public List<RecentProvide> ProvideList { get; private set; }
            public FastArray<RewardRanking> RankingList { get; private set; }
            public RewardRanking MyRanking { get; private set; }
        }

		public static bool IsLeagueWeeklyPlayedAsAlbumCode( short albumCode )
		{
			List<RecordInfo> recordList = League.MyRanking.RecordList;
			for( int i = 0; i < recordList.Count; ++i )
			{
				// A MusicID of -1 marks an empty record slot.
				if( recordList[i].MusicID == -1 ) 
				{
					continue;
				}

				short musicAlbumCode = MusicDataWrapper.GetData( recordList[i].MusicID ).AlbumCode;
				if( musicAlbumCode == albumCode )
				{
					return true;
				}
			}

			// The appointed music counts only with a positive score, whereas regular records count
			// as soon as they hold a music id.
			if( IsAppointMusicOpen == true )
			{
				RecordInfo record = League.MyRanking.Record.AppointRecord;
				MusicDataWrapper.Data appointMusicData = MusicDataWrapper.GetData(record.MusicID);
				if( albumCode == appointMusicData.AlbumCode &&
					record.Score > 0)
				{
					return true;
				}
			}

			return false;
		}

		public static bool IsLeagueWeeklyPlayedAsMusicCode( short musicCode )
		{
			List<RecordInfo> recordList = League.MyRanking.RecordList;
			for( int i = 0; i < recordList.Count; ++i )
			{
				if( recordList[i].MusicID == -1 )
				{
					continue;
				}

				if( recordList[i].MusicID == musicCode )
				{
					return true;
				}
			}

			// The appointed music must match AppointMusicID and the record's own id, and must have
			// a positive score.
			if( IsAppointMusicOpen &&
				musicCode == AppointMusicID )
			{
				RecordInfo record = League.MyRanking.Record.AppointRecord;
				if( record.MusicID == musicCode 
					&& record.Score > 0)
				{
					return true;
				}
			}

			return false;
		}

		public static void CheckLeagueUpdate(LeagueWeeklyInfo previousLeague, LeagueWeeklyInfo updateLeague)
		{
			// With no previous league there is nothing to compare, so no bubble is raised here;
			// GetRank handles that case itself.
			if( previousLeague != null )
			{
				// Either a changed rank or a changed league class raises the bubble. Both leagues
				// need a non-null MyRanking.
				if( previousLeague.MyRanking.Rank != updateLeague.MyRanking.Rank )
				{
					IsSpeechBubble = true;
				}
				else if( previousLeague.LeagueClass != updateLeague.LeagueClass )
				{
					IsSpeechBubble = true;
				}
			}
		}

		public static void GetRank(Action <int> callback)
		{
			LeagueWeeklyCommand.getRank((NetworkHandler handle, LeagueWeekly leagueWeeklyRanking) =>
			{
				if(handle.isSucceed)
				{
					// The throttle clock advances only on success, so a failed request can be
					// retried at once.
					DateTime currentTime = TimeControl.CurrentTime;
					LastRequestTime = currentTime;
					if( IsOpened )
					{
						// Captured before UpdateLeague overwrites League, so the callback can
						// compare old and new.
						LeagueWeeklyInfo previousLeague = LeagueWeeklyControl.League;
						LeagueWeeklyControl.UpdateLeague(leagueWeeklyRanking, () =>
						{
							CheckLeagueUpdate(previousLeague, LeagueWeeklyControl.League);

							// A changed end time, or a missing previous league, also raises the
							// bubble.
							if( previousLeague != null )
							{
								if( previousLeague.EndTime != LeagueWeeklyControl.League.EndTime )
								{
									IsSpeechBubble = true;
								}
							}
							else
							{
								IsSpeechBubble = true;
							}

							BroadcastTunnel<string, object[]>.Notify("com.quaretra.update.leagueweekly", null);
							if( callback != null )
							{
								callback(1000);
							}
						});
					}
					else
					{
						// On the first successful response, NpcControl and this control are opened
						// and the bubble is always shown. The callback runs right away here, while
						// the update branch runs it only from the SetupNpc callback.
						NpcControl.Open();
						LeagueWeeklyControl.Open(leagueWeeklyRanking);
						IsSpeechBubble = true;
						BroadcastTunnel<string, object[]>.Notify("com.quaretra.update.leagueweekly", null);
						if( callback != null )
						{
							callback(1000);
						}
					}
				}
				else
				{
					// On failure, the handler's code is passed to the callback instead of the
					// success value.
					if( callback != null )
					{
						callback(handle.code);
					}
				}
			});
		}

        public static void GetReward(Action<int, Reward> callback)
        {
            LeagueWeeklyCommand.getWeeklyReward((NetworkHandler handle, LeagueWeeklyReward leagueReward) =>
            {
                // A null reward payload is treated as a failure and reports handle.code.
                if(handle.isSucceed && leagueReward != null)
                {
                    UserControl.IsForcedGetMileage = true;
                    // Rewards are registered with the card book first; only in its callback are
                    // they queued in ProvideControl and the Reward built.
                    CardBookControl.Regist(leagueReward.reward, (responseCode) =>
                    {
                        ProvideControl.Clear();
                        ProvideControl.AddRewards(leagueReward.reward, "all");
                        // Declared before assignment so the lambda passed to the constructor can
                        // capture the variable.
                        Reward reward = null;
                        reward = new Reward(leagueReward, () =>
						{
							NpcControl.SetBuilding( NpcControl.TYPE.Weekly, true );
							TrackingBusinessControl.SendProvideList( reward.ProvideList, "Normal", "LeagueWeekly", "LeagueWeekly" );


							// When the class changed, both the league event and the adjust event
							// are sent; otherwise only the adjust event is sent.
							if( reward != null && reward.LeagueClass != reward.UpdateClass )
							{
								TrackingBusinessControl.SendLeague( reward.UpdateClass );
								TrackingBusinessControl.SendLeagueAdjust( reward.UpdateClass );
							}
							else if( reward != null )
							{
								TrackingBusinessControl.SendLeagueAdjust( reward.UpdateClass );
							}

                            if(callback != null)
                            {
                                callback(1000, reward);
                            }
                        });
                    });
                }
                else
                {
                    if(callback != null)
                    {
                        callback(handle.code, null);
                    }
                }
            });
        }
    }
}
