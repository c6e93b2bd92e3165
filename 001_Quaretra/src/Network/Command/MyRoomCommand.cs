/*
 * Wraps the "MyRoom" commands for statistics and achievements. Three of the four methods only
 * forward the handle to the callback, leaving callers to read handle.response. rewardAchievement
 * alone converts its result before calling back.
 */
using static Quaretra.Network.Client;
using UnityEngine;
using System; 
using System.Collections.Generic;
using Quaretra.Network.Model.Entity;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Quaretra.Network.Command
{
    public class MyRoomCommand : ICommand
    {
        public MyRoomCommand()
        {

        }

        /// <summary>
        /// The given userObjectId is the only argument sent. The statistics themselves stay in
        /// handle.response for the callback to read.
        /// </summary>
        public static NetworkHandler getStatistics(Action<NetworkHandler> callback, long userObjectId)
        {
            // Reception
            return client.request(new Action<NetworkHandler>((handle) =>
                {
                    // Callback
                    if (callback != null)
                    {
                        callback(handle);
                    }
                }), false, "MyRoom", "getStatistics", userObjectId);
        }

		public static NetworkHandler getAchievements( Action<NetworkHandler> callback)
		{
			// Reception
			return client.request( new Action<NetworkHandler>( ( handle ) =>
			{
				// Callback
				if( callback != null )
				{
					callback( handle );
				}
			}), false, "MyRoom", "getAchievements" );
		}

		public static NetworkHandler checkAchievement( Action<NetworkHandler> callback, List<long> AchievementList )
		{
			// The IDs are sent as one JSON array string: IDs 5 and 9 become "[5,9]".
			string achievementList = JsonConvert.SerializeObject(AchievementList);
			// Reception
			return client.request( new Action<NetworkHandler>( ( handle ) =>
			{
				// Callback
				if( callback != null )
				{
					callback( handle );
				}
			}), false, "MyRoom", "checkAchievement", achievementList );
		}

		/// <summary>
		/// The achievement code is sent as a long, and the callback gets the reward list or null.
		/// </summary>
		public static NetworkHandler rewardAchievement( Action<NetworkHandler, List<RecentProvide>> callback, long achievementCode )
		{
			// Reception
			return client.request( new Action<NetworkHandler>( ( handle ) =>
			{
				// Setting
				List<RecentProvide> achievementReward = null;
				if( handle.isSucceed && handle.response.result != null )
				{
					JObject result = (JObject)handle.response.result;
					// Here the reward list sits under the "reward" key of a result object. The
					// PostBox and Game reward commands instead return the array as the result
					// itself.
					achievementReward = result["reward"].ToObject<List<RecentProvide>>();
				}

				// Callback
				if( callback != null )
				{
					callback( handle, achievementReward );
				}
			}), false, "MyRoom", "rewardAchievement", achievementCode );
		}
	}
}
