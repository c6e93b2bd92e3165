/*
 * Wraps each account-related server call in a static method that sends "Account", a server method
 * name and ordered arguments through the shared client's request function, then returns its
 * NetworkHandler. Each method gives client.request a delegate that runs when the handle comes
 * back. On success, that delegate turns handle.response.result into a typed value with Json.NET: a
 * JObject for single entities, a JArray for lists. It then invokes the caller's callback if one
 * was given. Login and getUserData also write Client.userObjectId, which changeLanguage later
 * sends, so one of them should succeed first for that call to carry the player's id.
 */
using System;
using System.Collections.Generic;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using static Quaretra.Network.Client;

using Quaretra.Network.Model.Entity;

namespace Quaretra.Network.Command
{
    public class AccountCommand : ICommand
    {
        public static long lastHeadphoneCharge = 0;
        public static short userLevel = 0;
        public static bool canAdvancement = false;

        /// <summary>
        /// Sends no arguments. On success with a non-null result, the JObject is mapped onto
        /// Authentication; otherwise the callback gets null alongside the handle, which still
        /// describes the failure.
        /// </summary>
        public static NetworkHandler createAuthentication(Action<NetworkHandler, Authentication> callback)
        {
            return client.request(delegate (NetworkHandler handle)
            {
                Authentication result = null;
                if (handle.isSucceed && handle.response.result != null)
                {
                    var arr = (JObject)handle.response.result;
                    result = arr.ToObject<Authentication>();
                }
                if (callback != null) callback(handle, result);
            }, false, "Account", "createAuthentication");
        }

        /// <summary>
        /// The arguments after the method name reach the server in this order. ignoreAsset defaults
        /// to true here, while most other calls in this class pass false.
        /// </summary>
        public static NetworkHandler createAccount(Action<NetworkHandler> callback, AuthProvider authProvider, string userId, string accessToken, short language, Device device, bool ignoreAsset = true)
        {
            return client.request(delegate (NetworkHandler handle)
            {
                if (callback != null) callback(handle);
            }, ignoreAsset, "Account", "createAccount", authProvider, userId, accessToken, language, device);
        }

        /// <summary>
        /// Matches the signature of both client.request and client.requestFront, so login can pick
        /// either as a method group and share one response delegate.
        /// </summary>
        private delegate NetworkHandler RequestFunc(Action<NetworkHandler> callback, bool ignoreAsset, string clazz, string method, params object[] paramz);
        public static NetworkHandler login(Action<NetworkHandler, Player, long> callback, AuthProvider authProvider, string userId, string accessToken, Device device, bool immediately, bool isUpdateAccessToken = false)
        {
            RequestFunc request = null;
            // When isUpdateAccessToken is true the call goes through requestFront, otherwise
            // through request; the arguments and the parsing of the response are identical either
            // way.
            if (isUpdateAccessToken)
            {
                request = client.requestFront;
            }
            else
            {
                request = client.request;
            }
            return request(delegate (NetworkHandler handle)
            {
                Player result = null;
                var authObjectID = 0L;
                if (handle.isSucceed && handle.response.result != null)
                {
                    var arr = (JObject)handle.response.result;
                    // The user object is mapped first, then top-level fields the server sends
                    // beside it overwrite the matching Player properties.
                    result = arr["user"].ToObject<Player>();
                    result.nickname = arr["nickname"].Value<string>();
                    result.createdAt = arr["createdAt"].Value<long>();
                    result.sns = (PlatformChannel)arr["sns"].Value<short>();
                    // nickChangeCount may be absent from the response; a missing key yields 0
                    // instead of an exception.
                    result.nickChangeCount = arr["nickChangeCount"] != null ? arr["nickChangeCount"].Value<int>() : 0;
                    authObjectID = arr["authObjectID"].Value<long>();
                    // A missing webnoticeOn key turns the web notice state off.
                    NoticeControl.SetWebNoticeState(arr["webnoticeOn"] != null ? arr["webnoticeOn"].Value<bool>() : false);
                    string stringValue = arr["myStoreLastEnterTime"].ToString();
                    // When the token's text is empty, the last store open time is left as it was;
                    // otherwise the value is read as milliseconds and converted with MsToDateTime.
                    if (stringValue != string.Empty)
                        MyStoreControl.LastOpenTime = Ext.TimeExtension.MsToDateTime(arr["myStoreLastEnterTime"].Value<long>());

                    //유저 한해서만 예외처리
                    Client.userObjectId = result.objectId;
                }
                // authObjectID stays 0 when the call fails or returns no result, in which case the
                // Player is also null.
                if (callback != null) callback(handle, result, authObjectID);
            }, false, "Account", "login", authProvider, userId, accessToken, device, immediately);

        }

        public static NetworkHandler getUserData(Action<NetworkHandler, Player> callback)
        {
            // Like login, this delegate checks isSucceed and for a null result before it casts
            // and reads the payload, so on a failed call the callback runs with a null Player.
            return client.request(delegate (NetworkHandler handle)
            {
                Player result = null;
                if (handle.isSucceed && handle.response.result != null)
                {
                    var arr = (JObject)handle.response.result;
                    // Reads the same user, nickname, createdAt, sns and nickChangeCount fields as
                    // login, but not the notice, store or authObjectID values.
                    result = arr["user"].ToObject<Player>();
                    result.nickname = arr["nickname"].Value<string>();
                    result.createdAt = arr["createdAt"].Value<long>();
                    result.sns = (PlatformChannel)arr["sns"].Value<short>();
                    result.nickChangeCount = arr["nickChangeCount"].Value<int>();
                    //유저 한해서만 예외처리
                    Client.userObjectId = result.objectId;
                }
                if (callback != null) callback(handle, result);
            }, false, "Account", "getUserData");
        }

        /// <summary>
        /// The channel is sent as its int value, and the server method is named connectSNS.
        /// </summary>
        public static NetworkHandler connectSNSAccount(Action<NetworkHandler> callback, PlatformChannel channel, string uniqueKey, string token)
        {
            return client.request(delegate (NetworkHandler handle)
            {
                if (callback != null) callback(handle);
            }, false, "Account", "connectSNS", (int)channel, uniqueKey, token);
        }

        public static NetworkHandler disconnectSNSAccount(Action<NetworkHandler> callback)
        {
            return client.request(delegate (NetworkHandler handle)
            {
                if (callback != null) callback(handle);
            }, false, "Account", "disconnectSNS");
        }

        /// <summary>
        /// Calls the server's findUser method with the channel as an int; when isSucceed is true,
        /// the result object is mapped onto Authentication.
        /// </summary>
        public static NetworkHandler findSNSAccount(Action<NetworkHandler, Authentication> callback, string authProviderUserID, string authProviderAccessToken, PlatformChannel channel, string uniqueKey, string token)
        {
            return client.request(delegate (NetworkHandler handle)
            {
                Authentication result = null;
                if (handle.isSucceed)
                {
                    var arr = (JObject)handle.response.result;
                    result = arr.ToObject<Authentication>();
                }
                if (callback != null) callback(handle, result);
            }, false, "Account", "findUser", (int)channel, uniqueKey, token);
        }


        public static NetworkHandler changeProfileImage(Action<NetworkHandler> callback, long profileCode, int nationCode)
        {
            // A -1 for either code is sent as 0; for example, profileCode -1 and nationCode 3 go
            // out as 0 and 3.
            if (profileCode == -1)
                profileCode = 0;

            if (nationCode == -1)
                nationCode = 0;

            return client.request(delegate (NetworkHandler handle)
            {
                if (callback != null) callback(handle);
            }, false, "Account", "changeProfileImage", profileCode, nationCode);
        }

        /// <summary>
        /// Like getBuyProfileImage, this passes ignoreAsset as true.
        /// </summary>
        public static NetworkHandler buyProfileImage(Action<NetworkHandler> callback, long code)
        {
            return client.request(delegate (NetworkHandler handle)
            {
                if (callback != null) callback(handle);
            }, true, "Account", "buyProfileImage", code);
        }

        public static NetworkHandler getBuyProfileImage(Action<NetworkHandler, List<int>> callback)
        {
            return client.request(delegate (NetworkHandler handle)
            {
                List<int> result = null;
                // The result is a JSON array of codes mapped to List<int>; it stays null when the
                // call fails or returns nothing.
                if (handle.isSucceed && handle.response.result != null)
                {
                    var arr = (JArray)handle.response.result;
                    result = arr.ToObject<List<int>>();
                }
                if (callback != null) callback(handle, result);
            }, true, "Account", "getBuyProfileImage");
        }


        public static NetworkHandler changeConditionMessage(Action<NetworkHandler> callback, string message)
        {
            return client.request(delegate (NetworkHandler handle)
            {
                if (callback != null) callback(handle);
            }, false, "Account", "changeConditionMessage", message);
        }


        /// <summary>
        /// Calls the server's getLevelUpMission; nothing is parsed here, so the caller reads any
        /// payload from the handle.
        /// </summary>
        public static NetworkHandler getAdvancement(Action<NetworkHandler> callback)
        {
            return client.request(delegate (NetworkHandler handle)
            {
                if (callback != null) callback(handle);
            }, false, "Account", "getLevelUpMission");
        }

        /// <summary>
        /// Calls levelUp and maps the returned array to RecentProvide entries, the same parsing
        /// immediatelyAdvancement uses for levelUpBuy.
        /// </summary>
        public static NetworkHandler advancement(Action<NetworkHandler, List<RecentProvide>> callback)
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
            }, false, "Account", "levelUp");
        }

        /// <summary>
        /// 진급시키고 다이아소모
        /// </summary>
        public static NetworkHandler immediatelyAdvancement(Action<NetworkHandler, List<RecentProvide>> callback)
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
            }, false, "Account", "levelUpBuy");
        }


        /// <summary>
        /// Sends Client.userObjectId and Client.accessToken explicitly ahead of the language, so
        /// userObjectId should already be set by login or getUserData.
        /// </summary>
        public static NetworkHandler changeLanguage(Action<NetworkHandler> callback, short language)
        {
            return client.request(delegate (NetworkHandler handle)
            {
                if (callback != null) callback(handle);
            }, false, "Account", "changeLanguage", Client.userObjectId, Client.accessToken, language);
        }

        /// <summary>
        /// Only the handle comes back, so the caller reads whether the name was accepted from the
        /// handle.
        /// </summary>
        public static NetworkHandler isValidNickname(Action<NetworkHandler> callback, string nickname)
        {
            return client.request(delegate (NetworkHandler handle)
            {
                if (callback != null) callback(handle);
            }, false, "Account", "isValidNickname", nickname);
        }

        public static NetworkHandler changeNickname(Action<NetworkHandler> callback, string nickname)
        {
            return client.request(delegate (NetworkHandler handle)
            {
                if (callback != null) callback(handle);
            }, false, "Account", "changeNickname", nickname);
        }

        /// <summary>
        /// Looks a user up by object id. Like getMileage, it maps the result whenever isSucceed is
        /// true.
        /// </summary>
        public static NetworkHandler findUserObjectID(Action<NetworkHandler, Authentication> callback, long objectId)
        {
            return client.request(delegate (NetworkHandler handle)
            {
                Authentication result = null;
                if (handle.isSucceed)
                {
                    var arr = (JObject)handle.response.result;
                    result = arr.ToObject<Authentication>();
                }
                if (callback != null) callback(handle, result);
            }, false, "Account", "findUserObjectID", objectId);
        }

        // 마일리지
        public static NetworkHandler getMileage(Action<NetworkHandler, Mileage> callback)
        {
            // Maps the result object onto Mileage on success; the callback gets null otherwise.
            return client.request(delegate (NetworkHandler handle)
            {
                Mileage result = null;
                if (handle.isSucceed)
                {
                    var arr = (JObject)handle.response.result;
                    result = arr.ToObject<Mileage>();
                }
                if (callback != null) callback(handle, result);
            }, false, "Account", "getMileage");
        }
    }
}
