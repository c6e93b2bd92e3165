/*
 * Wraps the two "LeagueWeekly" server commands, neither of which sends arguments. On success with
 * a result, each converts the JSON object into its entity; on failure or an empty result the
 * entity stays null. Either way it goes to the optional callback along with the handle.
 */
using static Quaretra.Network.Client;
using UnityEngine;
using Quaretra.Network.Model.Entity;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;

namespace Quaretra.Network.Command
{
	public class LeagueWeeklyCommand : ICommand
	{
	    public LeagueWeeklyCommand()
        {
            
        }

		/// <summary>
		/// The callback receives the LeagueWeekly converted from the result object, or null when
		/// the request fails or returns nothing.
		/// </summary>
		public static NetworkHandler getRank( Action<NetworkHandler, LeagueWeekly> callback)
		{
			// Reception
			return client.request( new Action<NetworkHandler>( ( handle ) =>
			{
				LeagueWeekly leagueWeekly = null;

				// Setting
				if (handle.isSucceed && handle.response.result != null)
				{
					JObject result = (JObject)handle.response.result;
					leagueWeekly = result.ToObject<LeagueWeekly>();
				}

				// Callback
				if( callback != null )
				{
					callback( handle, leagueWeekly );
				}
			}), false, "LeagueWeekly", "getRank" );
		}

		/// <summary>
		/// Sends the command "getReward", not "getWeeklyReward"; a null result on success is
		/// passed to the callback as null.
		/// </summary>
		public static NetworkHandler getWeeklyReward( Action<NetworkHandler, LeagueWeeklyReward> callback )
		{
			// Reception
			return client.request( new Action<NetworkHandler>( ( handle ) =>
			{
				// This null default is exactly what the callback receives when the request fails.
				LeagueWeeklyReward leagueWeeklyReward = null;

				// Setting
				if( handle.isSucceed && handle.response.result != null )
				{
					JObject result = (JObject)handle.response.result;
					leagueWeeklyReward = result.ToObject<LeagueWeeklyReward>();
				}

				// Callback
				if( callback != null )
				{
					callback( handle, leagueWeeklyReward );
				}
			}), false, "LeagueWeekly", "getReward" );
		}
	}
}
