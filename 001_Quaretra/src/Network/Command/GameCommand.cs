/*
 * Wraps the "Game" server commands for play sessions, rankings, tutorial steps and stage unlocks.
 * Each method hands client.request a response lambda, a flag, the group "Game", a command name and
 * its arguments, and returns the NetworkHandler. On success with a result, each lambda turns the
 * JSON result into a typed value; otherwise the value stays null or 0. The lambda then invokes the
 * optional callback with the handle. stageStart stores the session ID that stageComplete later
 * sends, so a play should be reported only after a successful start. getStageStatus and
 * unlockStage also update local state before their callbacks run.
 */
using static Quaretra.Network.Client;
using UnityEngine;
using System.Collections.Generic;
using Quaretra.Network.Model.Entity;
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Quaretra.Network.Command
{
	public class GameCommand : ICommand
	{
	    public GameCommand()
        {
            
        }

        /// <summary>
        /// The four shorts are sent in this order after the command name. On failure or an empty
        /// result the callback gets a null notice list and version 0, so callers should check
        /// handle.isSucceed before using them.
        /// </summary>
        public static NetworkHandler stageStart( Action<NetworkHandler, List<SimpleNotice>, int> callback,  short musicCode,  short difficult,  short headphone,  short serverNoticeVersion)
        {
            // Reception
            return client.request( new Action<NetworkHandler>( ( handle ) =>
            {
               List<SimpleNotice> noticeList = null;
               int version = 0;
	            // Setting
	            if (handle.isSucceed && handle.response.result != null)
	            {
                   JObject result = (JObject)handle.response.result;
                   // Client.sessionId is shared static state that stageComplete sends with the
                   // score, so it must be set here first. If this request fails, the previous
                   // value stays and would be sent again.
                   Client.sessionId  = (long)result["sessionID"];
                   // The same result object is deserialized as StageStart twice: once for the
                   // notice list and once for the version.
                   noticeList = result.ToObject<StageStart>().simpleNotice;
                   version = result.ToObject<StageStart>().version;
	            }

                // Callback
                if (callback != null)
                {
	                callback( handle,  noticeList, version );
                }
            } ), false, "Game", "stageStart",  musicCode,  difficult,  headphone,  serverNoticeVersion );
        }

		/// <summary>
		/// After the stored session ID, the server gets the score as an int, then the counts as
		/// shorts, in parameter order. On failure or an empty result the callback gets a null
		/// reward.
		/// </summary>
		public static NetworkHandler stageComplete( Action<NetworkHandler, ProvideWithExtraExp> callback, int score,  short miss,  short good,  short perfect,  short sPerfect,  short combo, List<int> specialNoteHitList, short collectEventItemCount )
		{
			// Reception
			string tempJson = JsonConvert.SerializeObject(specialNoteHitList);
			return client.request( new Action<NetworkHandler>( ( handle ) =>
			{
				ProvideWithExtraExp reward = null;

				// Setting
				if( handle.isSucceed && handle.response.result != null )
				{
					JObject result = (JObject)handle.response.result;
                    reward = result.ToObject<ProvideWithExtraExp>();
				}

				// Callback
				if( callback != null )
				{
					callback( handle, reward );
				}
			}), true, "Game", "stageComplete", Client.sessionId,  score,  miss,  good,  perfect,  sPerfect,  combo, tempJson,  collectEventItemCount );
		}

		/// <summary>
		/// The reply here is a JSON array rather than an object, and it is converted to a list of
		/// RecentProvide; it is null on failure.
		/// </summary>
		public static NetworkHandler provideRewardAgain(Action<NetworkHandler, List<RecentProvide>> callback, short difficult, short starCount)
		{
			// Reception
			return client.request( new Action<NetworkHandler>( ( handle ) =>
			{
				List<RecentProvide> list = null;

				// Setting
				if( handle.isSucceed && handle.response.result != null )
				{
					JArray result = (JArray)handle.response.result;
					list = result.ToObject<List<RecentProvide>>();
				}

				// Callback
				if( callback != null )
				{
					callback( handle, list );
				}
			}), true, "Game", "provideRewardAgain",  difficult,  starCount );
		}

		public static NetworkHandler getStageStatus( Action<NetworkHandler> callback )
		{
			// Reception
			return client.request( new Action<NetworkHandler>( ( handle ) =>
			{
				Record[] list = null;

				// Setting
				if( handle.isSucceed && handle.response.result != null )
				{
					JObject result = (JObject)handle.response.result;
                    // Only the "musicList" member of the result is read; any other members are
                    // ignored.
                    list = result["musicList"].ToObject<Record[]>();
                    // Records go to the shared storage keyed by musicID, which is why the callback
                    // carries only the handle: callers read the stage records from that storage.
                    Storage.Storage<short, Record>.Open(list, delegate (Record v)
                    {
                        return v.musicID;
                    });
				}

				// Callback
				if( callback != null )
				{
					callback( handle );
				}
			}), false, "Game", "getStageStatus" );
		}

		/// <summary>
		/// The step is the only argument sent. The reply array becomes a list of RecentProvide, or
		/// null on failure or an empty result.
		/// </summary>
		public static NetworkHandler tutorialStepComplete(Action<NetworkHandler, List<RecentProvide>> callback, short step)
		{
			// Reception
			return client.request( new Action<NetworkHandler>( ( handle ) =>
			{
				List<RecentProvide> provideList = null;

				// Setting
				if( handle.isSucceed && handle.response.result != null )
				{
					JArray result = (JArray)handle.response.result;
					provideList = result.ToObject<List<RecentProvide>>();
				}

				// Callback
				if( callback != null )
				{
					callback( handle, provideList );
				}
			}), false, "Game", "tutorialStepComplete", step );
		}

		/// <summary>
		/// Nothing is taken from the result here, so the callback must read what it needs from
		/// handle.response itself.
		/// </summary>
		public static NetworkHandler getRank( Action<NetworkHandler> callback, short musicCode, short difficult )
		{
			// Reception
			return client.request( new Action<NetworkHandler>( ( handle ) =>
			{
				// Setting
				if( handle.isSucceed && handle.response.result != null )
				{
				}

				// Callback
				if( callback != null )
				{
					callback( handle );
				}
			}), false, "Game", "getRank", musicCode, difficult );
		}

		public static NetworkHandler unlockStage(Action<NetworkHandler> callback, short musicCode)
		{
			// Reception
			return client.request( new Action<NetworkHandler>( ( handle ) =>
			{
				// Only success is checked, not the result, so the local unlock happens even when
				// the server returns no body.
				if( handle.isSucceed )
				{
					// This runs before the callback, so the callback already sees the stage
					// unlocked locally.
					GameControl.SetForceUnlock_Client(musicCode);
				}

				// Callback
				if( callback != null )
				{
					callback( handle );
				}
			}), false, "Game", "unlockStage", musicCode );
		}

		/// <summary>
		/// The Difficult enum is sent as its short value after the music ID, and the result object
		/// is read as MusicRanking.
		/// </summary>
		public static NetworkHandler getRankTopNMe( Action<NetworkHandler, MusicRanking> callback, short musicId, Difficult difficult )
		{
			// Reception
			return client.request( new Action<NetworkHandler>( ( handle ) =>
			{
                MusicRanking musicRanking = null;

				// Setting
				if( handle.isSucceed )
				{
					JObject result = (JObject)handle.response.result;
                    musicRanking = result.ToObject<MusicRanking>();
				}

				// Callback
				if( callback != null )
				{
					callback( handle, musicRanking);
				}
			}), false, "Game", "getRankTopNMe", musicId, (short)difficult );
		}

		/// <summary>
		/// The request has the same shape as getRankTopNMe; only the command name
		/// "getRankTopHundred" differs.
		/// </summary>
		public static NetworkHandler getRankTopHundred( Action<NetworkHandler, MusicRanking> callback, short musicId, Difficult difficult )
		{
			// Reception
			return client.request( new Action<NetworkHandler>( ( handle ) =>
			{
				MusicRanking musicRanking = null;

				// Setting
				if( handle.isSucceed )
				{
					JObject result = (JObject)handle.response.result;
                    musicRanking = result.ToObject<MusicRanking>();
				}

				// Callback
				if( callback != null )
				{
					callback( handle, musicRanking);
				}
			}), false, "Game", "getRankTopHundred", musicId, (short)difficult );
		}

		/// <summary>
		/// Only the difficulty is sent, as a short, and the result object is read as HallOfFame.
		/// </summary>
		public static NetworkHandler getRankOfHonor( Action<NetworkHandler, HallOfFame> callback, Difficult difficult )
		{
			// Reception
			return client.request( new Action<NetworkHandler>( ( handle ) =>
			{
				HallOfFame honorRanking = null;

				// Setting
				if( handle.isSucceed )
				{
					JObject result = (JObject)handle.response.result;
                    honorRanking = result.ToObject<HallOfFame>();
				}

				// Callback
				if( callback != null )
				{
					callback( handle, honorRanking );
				}
			}), false, "Game", "getRankOfHonor", (short)difficult );
		}

		/// <summary>
		/// No arguments are sent and no result is read; the callback gets only the handle.
		/// </summary>
		public static NetworkHandler giveUpChallenge( Action<NetworkHandler> callback )
		{
			// Reception
			return client.request( new Action<NetworkHandler>( ( handle ) =>
			{
				// Callback
				if( callback != null )
				{
					callback( handle );
				}
			}), false, "Game", "giveUpChallenge" );
		}
	}
}
