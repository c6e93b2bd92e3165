/*
 * Wraps the CardInventory server calls, which equip, enhance, upgrade, sell, lock and list cards.
 * Each method forwards its arguments through client.request under "CardInventory". Where the
 * server returns data, the method maps it with Json.NET before calling back. Calls that take
 * several card ids serialize the list to one JSON string first. getCardList differs from the rest
 * because it also passes the fetched cards to Storage before its callback runs.
 */
using System;
using System.Collections.Generic;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using static Quaretra.Network.Client;

using Quaretra.Network.Model.Entity;

namespace Quaretra.Network.Command
{
    public class CardInventoryCommand : ICommand
    {
        public static int selectCardCode = 0;


        public static NetworkHandler equip(Action<NetworkHandler> callback, long cardObjectId)
        {
            return client.request(delegate (NetworkHandler handle)
            {
                if (callback != null) callback(handle);
            }, false, "CardInventory", "equip", cardObjectId);
        }

        public static NetworkHandler multiEquip(Action<NetworkHandler> callback, List<long> cardObjectIdList)
        {
            // The whole id list is sent as one JSON array string; for example, ids 12 and 34
            // become [12,34].
            var temp = JsonConvert.SerializeObject(cardObjectIdList);
            return client.request(delegate (NetworkHandler handle)
            {
                if (callback != null) callback(handle);
            }, false, "CardInventory", "multiEquip", temp);
        }

        public static NetworkHandler unequip(Action<NetworkHandler> callback, long cardObjectId)
        {
            return client.request(delegate (NetworkHandler handle)
            {
                if (callback != null) callback(handle);
            }, false, "CardInventory", "unequip", cardObjectId);
        }

        /// <summary>
        /// Sends the base card, the JSON string of material cards, then probability and discount
        /// exactly as given; the server's result object maps to CardIntensify.
        /// </summary>
        public static NetworkHandler intensify(Action<NetworkHandler, CardIntensify> callback, long requestCardObjectId, List<long> targetCardObjectIdList, int probability, int discount)
        {
            var temp = JsonConvert.SerializeObject(targetCardObjectIdList);
            return client.request(delegate (NetworkHandler handle)
            {
                CardIntensify result = null;
                if (handle.isSucceed && handle.response.result != null)
                {
                    var arr = (JObject)handle.response.result;
                    result = arr.ToObject<CardIntensify>();
                }
                if (callback != null) callback(handle, result);
            }, false, "CardInventory", "intensify", requestCardObjectId, temp, probability, discount);
        }

        /// <summary>
        /// Upgrade reuses CardIntensify for its result and takes one target card id instead of a
        /// list.
        /// </summary>
        public static NetworkHandler upgrade(Action<NetworkHandler, CardIntensify> callback, long requestCardObjectId, long targetCardObjectId)
        {
            return client.request(delegate (NetworkHandler handle)
            {
                CardIntensify result = null;
                if (handle.isSucceed && handle.response.result != null)
                {
                    var arr = (JObject)handle.response.result;
                    result = arr.ToObject<CardIntensify>();
                }
                if (callback != null) callback(handle, result);
            }, false, "CardInventory", "upgrade", requestCardObjectId, targetCardObjectId);
        }


        public static NetworkHandler sell(Action<NetworkHandler> callback, List<long> cardObjectIdList)
        {
            var temp = JsonConvert.SerializeObject(cardObjectIdList);
            return client.request(delegate (NetworkHandler handle)
            {
                if (callback != null) callback(handle);
            }, false, "CardInventory", "sell", temp);
        }

        /// <summary>
        /// The server method for locking is named lock, and the method for unlocking is named
        /// unLock.
        /// </summary>
        public static NetworkHandler lockCard(Action<NetworkHandler> callback, long cardObjectId)
        {
            return client.request(delegate (NetworkHandler handle)
            {
                if (callback != null) callback(handle);
            }, false, "CardInventory", "lock", cardObjectId);
        }

        public static NetworkHandler unlockCard(Action<NetworkHandler> callback, long cardObjectId)
        {
            return client.request(delegate (NetworkHandler handle)
            {
                if (callback != null) callback(handle);
            }, false, "CardInventory", "unLock", cardObjectId);
        }


        /// <summary>
        /// Calls the server's setMainCard method with the chosen card id.
        /// </summary>
        public static NetworkHandler favoriteCard(Action<NetworkHandler> callback, long cardObjectId)
        {
            return client.request(delegate (NetworkHandler handle)
            {
                if (callback != null) callback(handle);
            }, false, "CardInventory", "setMainCard", cardObjectId);
        }

        public static NetworkHandler getCardList(Action<NetworkHandler> callback)
        {
            return client.request(delegate (NetworkHandler handle)
            {
                if (handle.isSucceed && handle.response.result != null)
                {
                    var arr = (JArray)handle.response.result;
                    var result = arr.ToObject<CardEntity[]>();
                    // The array goes to Storage.Open, keyed by each card's objectId, under the
                    // name "Account". Open runs before the callback, so the callback sees whatever
                    // Open has done. A failed call skips Open entirely.
                    Storage.Storage<long, CardEntity>.Open(result, delegate (CardEntity v) { return v.objectId; }, "Account");
                }
                if (callback != null) callback(handle);
            }, false, "CardInventory", "getCardList");
        }
    }
}
