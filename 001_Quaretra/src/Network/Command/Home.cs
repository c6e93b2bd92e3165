/*
 * Sends the takeURLSchemeReward request to the Home endpoint with the stored user object ID,
 * access token and the given key, then passes the handler to the caller.
 */
using static Quaretra.Network.Client;
using Quaretra.Network.Model.Entity;
using Newtonsoft.Json.Linq;
using System;
using System.Collections;

namespace Quaretra.Network.Command
{
    // ホームに関するコマンドです。
    public class Home : ICommand
    {
        // URLSchema報酬をもらうリクエストです。
        public static NetworkHandler takeURLSchemeReward(Action<NetworkHandler> callback, string key)
        {
            // The TakeURLSchemeReward array is read only on success with a non-null result. The
            // callback runs in every case when one was given.
            return client.request((handle) =>
            {
                if (handle.isSucceed && handle.response.result != null)
                {
                    var result = (JObject)handle.response.result;
                    var hash = result.ToObject<Hashtable>();
                    var takeURLSchema = (JArray)hash["TakeURLSchemeReward"];
                }

                if (callback != null) callback(handle);
            }, false, "Home", "takeURLSchemeReward", userObjectId, accessToken, key);
        }
    }
}
