/*
 * Wraps the "Promotion" commands for notice popups, news, ad info and ad rewards, collect-event
 * info and box opening, and game-event info. Each lambda first checks for success and a non-null
 * result. It converts the result into its entity: a JSON array for the first four methods, a JSON
 * object for the last three. It then calls the optional callback with that entity, or with null
 * when either check fails. So the callback is invoked from two separate branches rather than once
 * after a shared null default.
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
	public class PromotionCommand : ICommand
	{

	    public PromotionCommand()
        {
            
        }

		/// <summary>
		/// The reply array becomes a list of Notice. Callers get null both when the request fails
		/// and when it succeeds with no result.
		/// </summary>
		public static NetworkHandler getNoticePopupData( Action<NetworkHandler, List<Notice>> callback )
		{
			// Reception
			return client.request(new Action<NetworkHandler>((handle) =>
			{
				// Setting
				if (handle.isSucceed && handle.response.result != null)
				{
					JArray result = (JArray)handle.response.result;
					List<Notice> noticelist = result.ToObject<List<Notice>>();

					// Callback
					if(callback != null)
					{
						callback(handle, noticelist);
					}
				}
				else
				{
					if(callback != null)
					{
						callback(handle, null);
					}
				}
			}), false, "Promotion", "getNoticePopupData");
			
		}

		/// <summary>
		/// This has the same shape as getNoticePopupData, with each array element read as News.
		/// </summary>
		public static NetworkHandler getNewsData( Action<NetworkHandler, List<News>> callback )
		{
			// Reception
			return client.request( new Action<NetworkHandler>( ( handle ) =>
			{
				// Setting
				if( handle.isSucceed && handle.response.result != null )
				{
					JArray result = (JArray)handle.response.result;
					List<News> news = result.ToObject<List<News>>();

					// Callback
					if (callback != null)
					{
						callback(handle, news);
					}
				}
				else
				{
					if (callback != null)
					{
						callback(handle, null);
					}
				}
			}), false, "Promotion", "getNewsData" );
		}

		/// <summary>
		/// Each array element becomes an ADInfo; the callback gets null on failure or an empty
		/// result.
		/// </summary>
		public static NetworkHandler getAdminInfo( Action<NetworkHandler, List<ADInfo>> callback )
		{
			// Reception
			return client.request( new Action<NetworkHandler>( ( handle ) =>
			{
				// Setting
				if( handle.isSucceed && handle.response.result != null )
				{
					JArray result = (JArray)handle.response.result;
					List<ADInfo> adList = result.ToObject<List<ADInfo>>();

					// Callback
					if( callback != null )
					{
						callback( handle, adList );
					}
				}
				else
				{
					if (callback != null)
					{
						callback(handle, null);
					}
				}
			}), false, "Promotion", "getAdminInfo" );
		}

		/// <summary>
		/// The ADType enum is sent as its short value, and the reward array becomes a list of
		/// RecentProvide.
		/// </summary>
		public static NetworkHandler provideAdminReward( Action<NetworkHandler, List<RecentProvide>> callback, ADType type )
		{
			// Reception
			return client.request( new Action<NetworkHandler>( ( handle ) =>
			{
				// Setting
				if( handle.isSucceed && handle.response.result != null )
				{
					JArray result = (JArray)handle.response.result;
					List<RecentProvide> reward = result.ToObject<List<RecentProvide>>();

					// Callback
					if( callback != null )
					{
						callback( handle, reward );
					}
				}
				else
				{
					if (callback != null)
					{
						callback(handle, null);
					}
				}
			}), false, "Promotion", "provideAdminReward", (short)type );
		}

		/// <summary>
		/// code is sent as the only argument, and the reply object becomes a CollectEventInfo.
		/// </summary>
		public static NetworkHandler getCollectEventInfo( Action<NetworkHandler, CollectEventInfo> callback, short code )
		{
			// Reception
			return client.request( new Action<NetworkHandler>( ( handle ) =>
			{
				// Setting
				if( handle.isSucceed && handle.response.result != null )
				{
					JObject result = (JObject)handle.response.result;
					CollectEventInfo collectEventInfo = result.ToObject<CollectEventInfo>();

					// Callback
					if( callback != null )
					{
						callback( handle, collectEventInfo );
					}
				}
				else
				{
					if (callback != null)
					{
						callback(handle, null);
					}
				}
			}), false, "Promotion", "getCollectEventInfo", code );
		}

		/// <summary>
		/// code and the open type are sent in that order, with the enum as its short value; the
		/// reply object becomes a PlayGotcha.
		/// </summary>
		public static NetworkHandler playGotcha(Action<NetworkHandler, PlayGotcha> callback, short code ,CollectEventBoxOpenType type)
		{
			// Reception
			return client.request( new Action<NetworkHandler>( ( handle ) =>
			{
				// Setting
				if( handle.isSucceed && handle.response.result != null )
				{
					JObject result = (JObject)handle.response.result;
					PlayGotcha playGotcha = result.ToObject<PlayGotcha>();

					// Callback
					if (callback != null)
					{
						callback(handle, playGotcha);
					}
				}
				else
				{
					if (callback != null)
					{
						callback(handle, null);
					}
				}
			}), false, "Promotion", "playGotcha", code, (short)type );
		}

		/// <summary>
		/// The server command name is "getGMEventInfo", not the method's name. serverNoticeVersion
		/// is sent as a long here, while stageStart sends its own as a short.
		/// </summary>
		public static NetworkHandler getGameEventInfo( Action<NetworkHandler, GMEventInfo> callback, long serverNoticeVersion )
		{
			// Reception
			return client.request( new Action<NetworkHandler>( ( handle ) =>
			{
				// Setting
				if( handle.isSucceed && handle.response.result != null )
				{
					JObject result = (JObject)handle.response.result;
                    GMEventInfo gmEventInfo = result.ToObject<GMEventInfo>();

					// Callback
					if( callback != null )
					{
						callback( handle, gmEventInfo );
					}
				}
				else
				{
					if (callback != null)
					{
						callback(handle, null);
					}
				}
			}), false, "Promotion", "getGMEventInfo", serverNoticeVersion );
		}
	}
}
