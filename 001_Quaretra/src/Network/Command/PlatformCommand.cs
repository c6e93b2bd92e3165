/*
 * Wraps two "Platform" commands whose results are bare scalars: a timestamp cast to long and the
 * client IP cast to string.
 */
using static Quaretra.Network.Client;
using UnityEngine;
using System;
using Quaretra.Network.Model.Entity;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Quaretra.Network.Command
{
	public class PlatformCommand : ICommand
	{
	    public PlatformCommand()
        {
            
        }

		/// <summary>
		/// isIgnoreAsset is passed straight through as the request flag, which the other commands
		/// fix at true or false. On failure the callback gets 0, so check handle.isSucceed rather
		/// than the value.
		/// </summary>
		public static NetworkHandler getTimestamp( Action<NetworkHandler, long> callback, bool isIgnoreAsset = false )
		{
			// Reception
			return client.request( new Action<NetworkHandler>( ( handle ) =>
			{
				long time = 0;

				// Setting
				if( handle.isSucceed )
				{
					time = (long) handle.response.result;
				}

				// Callback
				if( callback != null )
				{
					callback( handle, time );
				}
			}), isIgnoreAsset, "Platform", "getTimestamp" );
		}

		public static NetworkHandler getClientIP(Action<NetworkHandler, string> callback)
		{
			// Reception
			return client.request( new Action<NetworkHandler>( ( handle ) =>
			{
				// On failure the callback gets an empty string, not null.
				string ipAddress = string.Empty;

				// Setting
				if( handle.isSucceed )
				{
					ipAddress = (string)handle.response.result;
				}

				// Callback
				if( callback != null )
				{
					callback( handle, ipAddress );
				}
			}), true, "Platform", "getClientIP" );
		}
	}
}
