/*
 * Fetches a user's statistics through MyRoomCommand, turns the JSON array in the response into a
 * list of Statistics objects and passes it to a callback.
 */
using static Quaretra.Network.Client;
using Quaretra.Network.Command;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;

namespace Quaretra
{
  public  class StatisticsControl
    {
        /// <summary>
        /// Expects the result to be a JArray and walks it from First through Next, making one
        /// Statistics per element, so an empty array gives an empty list.
        /// </summary>
        public static List<Statistics> CreateList(Object responseResult)
        {
            List<Statistics> ret = new List<Statistics>();
            JArray map = (JArray)responseResult;

            for (JToken token = map.First; token != null; token = token.Next)
            {
               ret.Add(new Statistics(token));
            }
            return ret;
        }

        public static void GetStatistics(long userObjectId, Action<int /*real networkResultCode */, List<Statistics> /* valid if result_code == 1000 */> callback)
        {
            MyRoomCommand.getStatistics(
             (NetworkHandler handle)
             =>
            {
                // On success the callback gets 1000 and the list; on failure it gets the handler's
                // own code and null. A null callback is skipped.
                if (handle.isSucceed)
                {
                    List<Statistics> list = CreateList(handle.response.result);
                    if (callback != null)
                    {
                        callback(1000, list);
                    }
                }
                else
                {
                    if (callback != null)
                    {
                        callback(handle.code, null);
                    }
                }

            }, userObjectId);
        }
    }
}
