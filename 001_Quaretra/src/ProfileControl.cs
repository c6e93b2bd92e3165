/*
 * Holds the name card statistics fetched for a user and tracks which profiles the player has
 * already seen. GetStatistics requests the statistics, turns the JSON array into
 * NameCardStatistics through CreateList, stores the result in statisticsList and reports it to the
 * caller. Open starts an empty list and Close sets it to null.
 */
namespace Quaretra {
    using Ext;
    using Ext.Async;
    using Ext.Unity3D;
    using static Quaretra.Network.Client;
    using Quaretra.Network.Command;
    using Newtonsoft.Json.Linq;
    using System;
    using System.Collections.Generic;
    using UnityEngine;
    using Object = UnityEngine.Object;

    public class ProfileControl
    {
        //>> Property
        public static bool IsOpened {
            get;
            private set;
        }

        public static List<NameCardStatistics> statisticsList;

        //>> Method
        public static void Open()
        {
            Close();
            IsOpened = true;
            statisticsList = new List<NameCardStatistics>();
        }

        public static void Close()
        {
            if (IsOpened)
            {
                IsOpened = false;
                statisticsList = null;
            }
        }

        /// <summary>
        /// Expects the response result to be a JArray, otherwise the cast throws. Each element, in
        /// order, becomes one NameCardStatistics, and an empty array gives an empty list.
        /// </summary>
        public static List<NameCardStatistics> CreateList(object responseResult)
        {
            List<NameCardStatistics> statisticsList = new List<NameCardStatistics>();
            JArray resultJArray = (JArray)responseResult;
            for (var token = resultJArray.First; token != null; token = token.Next)
            {
                statisticsList.Add(new NameCardStatistics(token));
            }
            return statisticsList;
        }
        /// <summary>
        /// Returns 1 once SetCacheNewMark has run for the code, and 0 before that.
        /// </summary>
        public static int GetCacheNewMark(int code)
        {
            return PlayerPrefs.GetInt(string.Format("profile_{0}", code), 0);
        }
        public static void SetCacheNewMark(int code)
        {
            PlayerPrefs.SetInt(string.Format("profile_{0}", code), 1);
        }

        /// <summary>
        /// True as soon as any profile entry reports IsNew; an entry that throws while being read
        /// is skipped.
        /// </summary>
        public static bool GetProfileIsNew
        {
            get
            {
                using (var enumerator = ProfileDataWrapper.Map.GetEnumerator())
                {
                    while (enumerator.MoveNext())
                    {
                        try
                        {
                            var data = enumerator.Current.Value;
                            if (data.IsNew)
                                return true;
                        }
                        catch (Exception)
                        {
                        }
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// On success, the new list replaces statisticsList, even after Close, and the callback
        /// gets NetworkHandler.SucceedCode with it. On failure, the stored list is left as is and
        /// the callback gets the response code with null.
        /// </summary>
        public static void GetStatistics(long userObjectId, Action<int, List<NameCardStatistics>> callback)
        {
            MyRoomCommand.getStatistics(handle =>
            {
                if (handle.isSucceed)
                {
                    List<NameCardStatistics> list = CreateList(handle.response.result);
                    statisticsList = list;
                    if (callback != null)
                    {
                        callback(NetworkHandler.SucceedCode, list);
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
