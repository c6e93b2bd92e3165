/*
 * Wraps the "Schedule" commands: fetching schedule data, claiming a schedule's reward, and sending
 * addScheduleOpen with a status. Only getScheduleReward converts a result; the other two hand
 * callers the raw handle.
 */
using static Quaretra.Network.Client;
using System;
using Quaretra.Network.Model.Entity;
using Newtonsoft.Json.Linq;

namespace Quaretra.Network.Command
{
    public class ScheduleCommand : ICommand
    {
        public ScheduleCommand()
        {

        }

		/// <summary>
		/// No arguments are sent; the schedule data stays in handle.response for the callback to
		/// read.
		/// </summary>
		public static NetworkHandler getScheduleData( Action<NetworkHandler> callback )
		{
			// Reception
			return client.request( new Action<NetworkHandler>( ( handle ) =>
			{
				// Callback
				if( callback != null )
				{
					callback( handle );
				}
			}), false, "Schedule", "getScheduleData" );
		}

		/// <summary>
		/// The reply object becomes a ProvideWithExtraExp, the same type stageComplete returns; it
		/// is null on failure or an empty result.
		/// </summary>
		public static NetworkHandler getScheduleReward( Action<NetworkHandler, ProvideWithExtraExp> callback, long scheduleObjectId )
		{
			// Reception
			return client.request( new Action<NetworkHandler>( ( handle ) =>
			{
				ProvideWithExtraExp provideWithExtra = null;

				// Setting
				if (handle.isSucceed && handle.response.result != null)
				{
					JObject result = (JObject)handle.response.result;
					provideWithExtra = result.ToObject<ProvideWithExtraExp>();
				}
					
				// Callback
				if( callback != null )
				{
					callback( handle, provideWithExtra );
				}
			}), false, "Schedule", "getScheduleReward", scheduleObjectId );
		}

		/// <summary>
		/// Sends the schedule object ID, then the status as a short; no result is read.
		/// </summary>
		public static NetworkHandler addScheduleOpen(Action<NetworkHandler> callback, long scheduleObjectId, short status)
		{
			// Reception
			return client.request( new Action<NetworkHandler>( ( handle ) =>
			{
				// Callback
				if( callback != null )
				{
					callback( handle );
				}
			}), false, "Schedule", "addScheduleOpen", scheduleObjectId, status );
		}
	}
}
