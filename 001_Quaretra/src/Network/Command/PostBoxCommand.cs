/*
 * Wraps the "PostBox" mailbox commands: pulling notices, listing messages, taking attachments and
 * deleting a message. Attachments can be taken one at a time, all at once, or with a chosen card.
 * getMessageList puts the fetched messages into the shared storage keyed by objectID, so its
 * callback receives only the handle. The three take methods return the array result as a list of
 * RecentProvide, or null on failure.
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
	public class PostBoxCommand : ICommand
	{
		/// <summary>
		/// These flags are static, so one value is shared across the whole process rather than held
		/// per instance.
		/// </summary>
		public static bool isNewMessage = false;
		public static bool isInventoryFull = false;

	    public PostBoxCommand()
        {
            
        }

		/// <summary>
		/// No result is read here; callers take what they need from handle.response.
		/// </summary>
		public static NetworkHandler pullNoticeMessage( Action<NetworkHandler> callback )
		{
			// Reception
			return client.request( new Action<NetworkHandler>( ( handle ) =>
			{
				// Callback
				if( callback != null )
				{
					callback( handle );
				}
			}), false, "PostBox", "pullNoticeMessage" );
		}

		public static NetworkHandler getMessageList( Action<NetworkHandler> callback )
		{
			// Reception
			return client.request( new Action<NetworkHandler>( ( handle ) =>
			{
				// Setting
				if( handle.isSucceed && handle.response.result != null )
				{
					JArray result = (JArray)handle.response.result;
					// This step requires the result to be a JSON array, and each element is
					// deserialized as a Message.
					Message[] messageList = result.ToObject<Message[]>();

					// Each message is keyed by its objectID, and callers look messages up in that
					// storage once the callback runs.
					Storage.Storage<long, Message>.Open( messageList, delegate(Message v)
					{
						return v.objectID;
					});
				}

				// Callback
				if( callback != null )
				{
					callback( handle );
				}
			}), false, "PostBox", "getMessageList" );
		}

		/// <summary>
		/// The message object ID is sent as a long, and the reply array becomes the list passed to
		/// the callback.
		/// </summary>
		public static NetworkHandler takeAttachment( Action<NetworkHandler, List<RecentProvide>> callback, long messageObjectID )
		{
			// Reception
			return client.request( new Action<NetworkHandler>( ( handle ) =>
			{
				// Setting
				List<RecentProvide> recentProvideList = null;
				if( handle.isSucceed && handle.response.result != null )
				{
					JArray result = (JArray)handle.response.result;
					recentProvideList = result.ToObject<List<RecentProvide>>();
				}

				// Callback
				if( callback != null )
				{
					callback( handle, recentProvideList );
				}
			}), false, "PostBox", "takeAttachment", messageObjectID );
		}

		/// <summary>
		/// No ID is sent; as with takeAttachment, the reply array becomes a RecentProvide list, or
		/// null on failure or an empty result.
		/// </summary>
		public static NetworkHandler takeAttachmentAll( Action<NetworkHandler, List<RecentProvide>> callback )
		{
			// Reception
			return client.request( new Action<NetworkHandler>( ( handle ) =>
			{
				// Setting
				List<RecentProvide> recentProvideList = null;
				if( handle.isSucceed && handle.response.result != null )
				{
					JArray result = (JArray)handle.response.result;
					recentProvideList = result.ToObject<List<RecentProvide>>();
				}

				// Callback
				if( callback != null )
				{
					callback( handle, recentProvideList );
				}
			}), false, "PostBox", "takeAttachmentAll" );
		}

		/// <summary>
		/// messageID and cardCode are sent in that order, as a long and a short. The reply has the
		/// same RecentProvide array shape as the other take commands.
		/// </summary>
		public static NetworkHandler takeAttachmentSelectItem(Action<NetworkHandler, List<RecentProvide>> callback, long messageID, short cardCode)
		{
			// Reception
			return client.request( new Action<NetworkHandler>( ( handle ) =>
			{
				// Setting
				List<RecentProvide> recentProvideList = null;
				if( handle.isSucceed && handle.response.result != null )
				{
					JArray result = (JArray)handle.response.result;
					recentProvideList = result.ToObject<List<RecentProvide>>();
				}

				// Callback
				if( callback != null )
				{
					callback( handle, recentProvideList );
				}
			}), false, "PostBox", "takeAttachmentSelectItem", messageID, cardCode );
		}

		/// <summary>
		/// Only the message object ID is sent, and no result is read; the callback gets the handle
		/// alone.
		/// </summary>
		public static NetworkHandler delete( Action<NetworkHandler> callback, long messageObjectID )
		{
			// Reception
			return client.request( new Action<NetworkHandler>( ( handle ) =>
			{
				// Callback
				if( callback != null )
				{
					callback( handle );
				}
			}), false, "PostBox", "delete", messageObjectID );
		}
	}
}
