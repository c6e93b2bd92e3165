/*
 * Sends the CardBook server calls through client.request. List arguments are serialized to a JSON
 * string first, so the server receives one string parameter instead of separate ids.
 */
using System;
using System.Collections.Generic;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using static Quaretra.Network.Client;

using Quaretra.Network.Model.Entity;

namespace Quaretra.Network.Command
{
    public class CardBookCommand : ICommand
    {
        public static NetworkHandler regist(Action<NetworkHandler> callback, List<long> cardObjectIdList)
        {
            var temp = JsonConvert.SerializeObject(cardObjectIdList);
            return client.request(delegate (NetworkHandler handle)
            {
                if (callback != null) callback(handle);
            }, false, "CardBook", "regist", temp);
        }

        /// <summary>
        /// Only the handle is passed to the callback; the caller reads any returned card book data
        /// from it.
        /// </summary>
        public static NetworkHandler getList(Action<NetworkHandler> callback, long targetObjectId)
        {
            return client.request(delegate (NetworkHandler handle)
            {
                if (callback != null) callback(handle);
            }, false, "CardBook", "getList", targetObjectId);
        }

        /// <summary>
        /// The reward code is sent as a short, and the result array is mapped to RecentProvide
        /// entries.
        /// </summary>
        public static NetworkHandler getReward(Action<NetworkHandler, List<RecentProvide>> callback, short cardAlbumRewardCode)
        {
            return client.request(delegate (NetworkHandler handle)
            {
                List<RecentProvide> resuilt = null;
                if (handle.isSucceed && handle.response.result != null)
                {
                    var arr = (JArray)handle.response.result;
                    resuilt = arr.ToObject<List<RecentProvide>>();
                }
                if (callback != null) callback(handle, resuilt);
            }, false, "CardBook", "getReward", cardAlbumRewardCode);
        }
    }
}
