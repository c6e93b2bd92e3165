/*
 * Wraps the server's Attendance calls in the same way as the other command classes: each static
 * method sends "Attendance" plus a method name through client.request and hands its callback the
 * handle and a parsed result. getAttendanceInfo maps a JObject, while the reward calls map a
 * JArray of RecentProvide entries.
 */
using System;
using System.Collections.Generic;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using Quaretra.Network.Model.Entity;

using static Quaretra.Network.Client;

namespace Quaretra.Network.Command
{
    public class AttendanceCommand : ICommand
    {
        public static bool isComebackAttendance = false;

        public static NetworkHandler getAttendanceInfo(Action<NetworkHandler, AttendanceInfo> callback)
        {
            return client.request(delegate (NetworkHandler handle)
            {
                AttendanceInfo result = null;
                if (handle.isSucceed && handle.response.result != null)
                {
                    var arr = (JObject)handle.response.result;
                    result = arr.ToObject<AttendanceInfo>();
                }
                if (callback != null) callback(handle, result);
            }, false, "Attendance", "getAttendanceInfo");
        }

        public static NetworkHandler checkAttendance(Action<NetworkHandler, bool> callback)
        {
            return client.request(delegate (NetworkHandler handle)
            {
                // Reports true whenever the call succeeded with any non-null result; the content
                // of that result is not examined.
                bool attendance = false;
                if (handle.isSucceed && handle.response.result != null)
                {
                    attendance = true;
                }
                if (callback != null) callback(handle, attendance);
            }, false, "Attendance", "checkAttendance");
        }

        /// <summary>
        /// Maps the returned array of granted rewards; the list is null on failure or when the
        /// response is empty.
        /// </summary>
        public static NetworkHandler comebackAttendanceTakeReward(Action<NetworkHandler, List<RecentProvide>> callback)
        {
            return client.request(delegate (NetworkHandler handle)
            {
                List<RecentProvide> result = null;
                if (handle.isSucceed && handle.response.result != null)
                {
                    var arr = (JArray)handle.response.result;
                    result = arr.ToObject<List<RecentProvide>>();
                }
                if (callback != null) callback(handle, result);
            }, false, "Attendance", "comebackAttendanceTakeReward");
        }

        /// <summary>
        /// Sends Client.userObjectId and Client.accessToken, so login or getUserData should have
        /// set the id beforehand.
        /// </summary>
        public static NetworkHandler comebackAttendanceGetAndTake(Action<NetworkHandler, ComebackStatus, List<RecentProvide>> callback)
        {
            return client.request(delegate (NetworkHandler handle)
            {
                ComebackStatus comebackStatus = null;
                List<RecentProvide> result = null;
                if (handle.isSucceed && handle.response.result != null)
                {
                }
                if (callback != null) callback(handle, comebackStatus, result);
            }, false, "Attendance", "comebackAttendanceGetAndTake", Client.userObjectId, Client.accessToken);
        }
    }
}
