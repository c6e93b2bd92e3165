/*
 * Wraps the server's store operations as static calls. Each method hands client.request a response
 * handler, a flag, the name "Store", a method name and any arguments, and returns the
 * NetworkHandler that request gives back. The handler checks handle.isSucceed, converts
 * handle.response.result from its Json.NET token into the expected type, and passes the handle
 * plus that value to the caller's callback, which may be null. On failure the value passed is
 * null, so callers must check the handle before trusting it. Several purchases come as Begin and
 * Check pairs: Begin yields a long id, and Check takes a long purchaseObjectID with a base64
 * receipt string; nothing here stores the id between the two calls.
 */
using System;
using System.Collections.Generic;
using static Quaretra.Network.Client;
using Quaretra.Network.Model.Entity;
using Newtonsoft.Json;

namespace Quaretra.Network.Command {
    public class StoreCommand : ICommand {
        /// <summary>
        /// Static fields, so one value is shared by every caller. Both start at zero: diamondFree
        /// by default and diamondPaid by its initializer.
        /// </summary>
        public static int diamondFree;
        public static int diamondPaid = 0;

        /// <summary>
        /// Every member that does work is static, so an instance carries no state of its own.
        /// </summary>
        public StoreCommand () {
        }

        /// <summary>
        /// 결재 정보 리스트
        /// </summary>
        /// <param name="callback">타입 Response/List 반환</param>
        public static NetworkHandler getPurchaseEvent (Action<NetworkHandler, 
            List<PurchaseEventStatus>> callback) {
            // The lambda is the response handler. client.request receives it together with a flag
            // and the names "Store" and "getPurchaseEvent", and this method returns whatever that
            // request call returns.
            return client.request (handle => {
                List<PurchaseEventStatus> result = null;
                // result stays null unless the call succeeded and the server sent a non-null
                // result, so a failed call and an empty payload both reach the callback as null.
                if (handle.isSucceed && handle.response.result != null) {
                    // The payload must be a JSON array token; any other token type makes this cast
                    // throw before the callback runs. ToObject then maps each element, so a
                    // two-element array becomes a two-item list of PurchaseEventStatus.
                    var results = (Newtonsoft.Json.Linq.JArray) handle.response.result;
                    result = results.ToObject<List<PurchaseEventStatus>> ();
                }
                // A null callback is allowed: the request is still sent and the parsed list is
                // dropped.
                if (callback != null) {
                    callback (handle, result);
                }
            }, true,
                "Store", "getPurchaseEvent");
        }

        /// <summary>
        /// 추천 상품 수
        /// </summary>
        /// <param name="callback">타입 Response/List 반환</param>
        public static NetworkHandler getBuyCount (Action<NetworkHandler, List<RecommendBuyCount>> callback) {
            // Same array-to-list pattern as getPurchaseEvent, mapping each element to
            // RecommendBuyCount, but it passes false as the flag to client.request.
            return client.request (handle => {
                List<RecommendBuyCount> result = null;
                if (handle.isSucceed && handle.response.result != null) {
                    var results = (Newtonsoft.Json.Linq.JArray) handle.response.result;
                    result = results.ToObject<List<RecommendBuyCount>> ();
                }
                if (callback != null) {
                    callback (handle, result);
                }
            }, false,
                "Store", "getBuyCount");
        }

        /// <summary>
        /// 일일 한정 상품 리스트
        /// </summary>
        /// <param name="callback">타입 Response 반환</param>
        public static NetworkHandler getLimitedBuyCount (Action<NetworkHandler> callback) {
            // No parsing happens here; the callback receives only the handle and must read
            // handle.response itself if it needs the data.
            return client.request (handle => {
                if (callback != null) {
                    callback (handle);
                }
            }, false,
                "Store", "getLimitedBuyCount");
        }

        /// <summary>
        /// 조건형상점 리스트
        /// </summary>
        /// <param name="callback">타입 Response/List 반환</param>
        public static NetworkHandler getConditionStoreBuyCount (Action<NetworkHandler,
            List<ConditionStoreBuyCount>> callback) {
            // The request names the server method getPopupStoreBuyCount, and each element of the
            // reply array becomes a ConditionStoreBuyCount.
            return client.request (handle => {
                List<ConditionStoreBuyCount> result = null;
                if (handle.isSucceed && handle.response.result != null) {
                    var results = (Newtonsoft.Json.Linq.JArray) handle.response.result;
                    result = results.ToObject<List<ConditionStoreBuyCount>> ();
                }
                if (callback != null) {
                    callback (handle, result);
                }
            }, false, "Store", "getPopupStoreBuyCount");

        }

        /// <summary>
        /// 추천 상품 구매
        /// </summary>
        /// <param name="callback">타입 Response/List 반환</param>
        public static NetworkHandler buyRecommendItem (Action<NetworkHandler,
            List<RecentProvide>> callback, short code) {
            // code goes after the method name as the only request argument; on success the reply
            // array becomes the RecentProvide list passed to the callback.
            return client.request (handle => {
                List<RecentProvide> result = null;
                if (handle.isSucceed && handle.response.result != null) {
                    var results = (Newtonsoft.Json.Linq.JArray) handle.response.result;
                    result = results.ToObject<List<RecentProvide>> ();
                }
                if (callback != null) {
                    callback (handle, result);
                }
            }, true,
                "Store", "buyRecommendItem", code);
        }

        /// <summary>
        /// 카드팩 구매
        /// </summary>
        /// <param name="callback">타입 Response/List 반환</param>
        public static NetworkHandler buyCardPack (Action<NetworkHandler,
            List<RecentProvide>> callback, short code) {
            // Identical to buyRecommendItem apart from the server method name buyCardPack; the
            // same true flag is passed.
            return client.request (handle => {
                List<RecentProvide> result = null;
                if (handle.isSucceed && handle.response.result != null) {
                    var results = (Newtonsoft.Json.Linq.JArray) handle.response.result;
                    result = results.ToObject<List<RecentProvide>> ();
                }
                if (callback != null) {
                    callback (handle, result);
                }
            }, true,
                "Store", "buyCardPack", code);
        }

        /// <summary>
        /// 루비 구매
        /// </summary>
        /// <param name="callback">타입 Response/List 반환</param>
        public static NetworkHandler buyRubyItem (Action<NetworkHandler,
            List<RecentProvide>> callback, short code) {
            // The request names the server method buyRubyStore and passes false as the flag;
            // otherwise the reply handling matches buyCardPack.
            return client.request (handle => {
                List<RecentProvide> result = null;
                if (handle.isSucceed && handle.response.result != null) {
                    var results = (Newtonsoft.Json.Linq.JArray) handle.response.result;
                    result = results.ToObject<List<RecentProvide>> ();
                }
                if (callback != null) {
                    callback (handle, result);
                }
            }, false,
                "Store", "buyRubyStore", code);
        }

        /// <summary>
        /// 헤드셋 구매
        /// </summary>
        /// <param name="callback">타입 Response/List 반환</param>
        public static NetworkHandler buyHeadphone (Action<NetworkHandler,
            List<RecentProvide>> callback, short code) {
            // Same shape as buyRubyItem, with the server method buyHeadphone.
            return client.request (handle => {
                List<RecentProvide> result = null;
                if (handle.isSucceed && handle.response.result != null) {
                    var results = (Newtonsoft.Json.Linq.JArray) handle.response.result;
                    result = results.ToObject<List<RecentProvide>> ();
                }
                if (callback != null) {
                    callback (handle, result);
                }
            }, false,
                "Store", "buyHeadphone", code);
        }

        /// <summary>
        /// 리듬 포인트 충전
        /// </summary>
        /// <param name="callback">타입 Response/List 반환</param>
        public static NetworkHandler buyRhythmPoint (Action<NetworkHandler,
            List<RecentProvide>> callback, short code) {
            // Same shape as buyRubyItem, with the server method buyRhythmPoint and code as the
            // sole argument.
            return client.request (handle => {
                List<RecentProvide> result = null;
                if (handle.isSucceed && handle.response.result != null) {
                    var results = (Newtonsoft.Json.Linq.JArray) handle.response.result;
                    result = results.ToObject<List<RecentProvide>> ();
                }
                if (callback != null) {
                    callback (handle, result);
                }
            }, false,
                "Store", "buyRhythmPoint", code);
        }

        /// <summary>
        /// 인벤토리 확장
        /// </summary>
        /// <param name="callback">타입 Response 반환</param>
        public static NetworkHandler buyInvenExpand (Action<NetworkHandler> callback, short code) {
            // Sends code to buyInvenExpand and leaves the reply unparsed, so the callback only
            // gets the handle.
            return client.request (handle => {
                if (callback != null) {
                    callback (handle);
                }
            }, true,
                "Store", "buyInvenExpand", code);
        }

        /// <summary>
        /// 다이아몬드 상점 구매
        /// </summary>
        /// <param name="callback">타입 Response/List 반환</param>
        public static NetworkHandler buyDiamondBegin (Action<NetworkHandler, long?> callback,
            short code, string clientVersion, Device device) {
            // Arguments go out in this order: code, clientVersion, then device cast to short, so
            // the Device enum is sent as its numeric value.
            return client.request (handle => {
                long? result = null;
                // Only isSucceed is checked here, not a null result. Unboxing needs an exact boxed
                // long, so a null or a boxed int would throw at this cast instead of reaching the
                // callback.
                if (handle.isSucceed) {
                    result = (long) handle.response.result;
                }
                if (callback != null) {
                    callback (handle, result);
                }
            }, false, "Store", "buyDiamondBegin", code, clientVersion, (short) device);
        }

        /// <summary>
        /// Sends purchaseObjectID, the base64 receipt string and device as a short. On success the
        /// reply must be a JSON object, which is mapped whole onto RecentProvideWithEvents.
        /// </summary>
        public static NetworkHandler buyDiamondCheck (Action<NetworkHandler, 
            RecentProvideWithEvents> callback, long purchaseObjectID, string base64EncodedReceipt, 
            Device device) {
            return client.request (handle => {
                RecentProvideWithEvents returnValue = null;
                if (handle.isSucceed && handle.response.result != null) {
                    var result = (Newtonsoft.Json.Linq.JObject) handle.response.result;
                    returnValue = result.ToObject<RecentProvideWithEvents> ();
                }

                if (callback != null) {
                    callback (handle, returnValue);
                }
            }, true, "Store", "buyDiamondCheck", purchaseObjectID, base64EncodedReceipt, (short) device);
        }

        /// <summary>
        /// 나만의 상점 정보
        /// </summary>
        public static NetworkHandler getMyStoreInfo (Action<NetworkHandler/** 응답 코드 **/, 
            MyStoreInfo/**나만의 상점 정보 **/> callback) {
            // The two branches call the callback at most once: with the parsed MyStoreInfo when
            // the call succeeded with a payload, and with null otherwise. A payload that is not an
            // object throws at the cast.
            return client.request (handle => {
                if (handle.isSucceed && handle.response.result != null) {
                    var result = (Newtonsoft.Json.Linq.JObject) handle.response.result;
                    var returnValue = result.ToObject<MyStoreInfo> ();
                    if(callback != null) {
                        callback(handle, returnValue);
                    }
                }
                else {
                    if(callback != null) {
                        callback(handle, null);
                    }
                }
            }, false, "Store", "getMyStoreInfo");
        }
        
        /// <summary>
        /// Unlike the code-based purchases, this takes a long myStoreStatusID as its only argument;
        /// the reply array becomes a RecentProvide list.
        /// </summary>
        public static NetworkHandler buyMyStore (Action<NetworkHandler,
            List<RecentProvide>> callback, long myStoreStatusID) {
            return client.request (handle => {
                List<RecentProvide> result = null;
                if (handle.isSucceed && handle.response.result != null) {
                    var results = (Newtonsoft.Json.Linq.JArray) handle.response.result;
                    result = results.ToObject<List<RecentProvide>> ();
                }
                if (callback != null) {
                    callback (handle, result);
                }
            }, false, "Store", "buyMyStore", myStoreStatusID);
        }
        
        /// <summary>
        /// 나만의 상점 재설정
        /// </summary>
        public static NetworkHandler resetMyStoreList (Action<NetworkHandler/** 응답 코드 **/, 
            MyStoreInfo/**나만의 상점 정보 **/> callback, int resetCount) {
            // Passes resetCount as the request argument and parses the reply the same way as
            // getMyStoreInfo, giving the callback the new MyStoreInfo or null.
            return client.request (handle => {
                if (handle.isSucceed && handle.response.result != null) {
                    var result = (Newtonsoft.Json.Linq.JObject) handle.response.result;
                    var returnValue = result.ToObject<MyStoreInfo> ();
                    if(callback != null) {
                        callback(handle, returnValue);
                    }
                }
                else {
                    if(callback != null) {
                        callback(handle, null);
                    }
                }
            }, false, "Store", "resetMyStoreList", resetCount);
        }
        
        
        /// <summary>
        /// 복귀 상점 구매
        /// </summary>
        /// <param name="callback">타입 Response/List 반환</param>
        public static NetworkHandler buyComebackUserStoreBegin (Action<NetworkHandler, 
            long?> callback, short code, string clientVersion, Device device) {
            // Sends code and device as a short to buyComebackStoreBegin; on success the reply is
            // unboxed to long, with the same exact-type rule as in buyDiamondBegin.
            return client.request (handle => {
                long? result = null;
                if (handle.isSucceed) {
                    result = (long) handle.response.result;
                }
                if (callback != null) {
                    callback (handle, result);
                }
            }, true, "Store", "buyComebackStoreBegin", code, (short) device);
        }

        public static NetworkHandler buyComebackUserStoreCheck (Action<NetworkHandler, 
            RecentProvideWithEvents> callback, long purchaseObjectID, string base64EncodedReceipt, 
            Device device) {
            return client.request (handle => {
                RecentProvideWithEvents returnValue = null;
                if (handle.isSucceed && handle.response.result != null) {
                    // Here the reply must be a JSON array, not an object. It is mapped to a
                    // RecentProvide list and wrapped in a new RecentProvideWithEvents whose other
                    // members keep their defaults.
                    var result = (Newtonsoft.Json.Linq.JArray) handle.response.result;
                    returnValue = new RecentProvideWithEvents();
                    returnValue.recentProvidedList = result.ToObject<List<RecentProvide>> ();
                }

                if (callback != null) {
                    callback (handle, returnValue);
                }
            }, true, "Store", "buyComebackStoreCheck", purchaseObjectID, base64EncodedReceipt, (short) device);
        }


        /// <summary>
        /// 조건 팝업 상점 구매
        /// </summary>
        /// <param name="callback">타입 Response/List 반환</param>
        public static NetworkHandler buyPopupStoreBegin (Action<NetworkHandler, 
            long?> callback, short code, string clientVersion, Device device) {
            // Same Begin shape as buyComebackUserStoreBegin, sending code and device to
            // buyPopupStoreBegin.
            return client.request (handle => {
                long? result = null;
                if (handle.isSucceed) {
                    result = (long) handle.response.result;
                }
                if (callback != null) {
                    callback (handle, result);
                }
            }, true, "Store", "buyPopupStoreBegin", code, (short) device);
        }

        /// <summary>
        /// Parses an object reply into RecentProvideWithEvents, like buyDiamondCheck, for the
        /// server method buyPopupStoreCheck.
        /// </summary>
        public static NetworkHandler buyPopupStoreCheck (Action<NetworkHandler, 
            RecentProvideWithEvents> callback, long purchaseObjectID, string base64EncodedReceipt, 
            Device device) {
            return client.request (handle => {
                RecentProvideWithEvents returnValue = null;
                if (handle.isSucceed && handle.response.result != null) {
                    var result = (Newtonsoft.Json.Linq.JObject) handle.response.result;
                    returnValue = result.ToObject<RecentProvideWithEvents> ();
                }

                if (callback != null) {
                    callback (handle, returnValue);
                }
            }, true, "Store", "buyPopupStoreCheck", purchaseObjectID, base64EncodedReceipt, (short) device);
        }

        /// <summary>
        /// 조건 팝업 상점 구매 가능 여부
        /// </summary>
        /// <param name="callback">타입 Response 반환</param>
        public static NetworkHandler isAvailablePopupStore (Action<NetworkHandler> callback,
            List<short> popupStoreCodeList, Action<int, bool> availableListener) {
            // The code list is serialized before the request, so a null list throws here and
            // nothing is sent. For example, codes 101 and 205 become the single string argument
            // [101,205].
            var popupStoreCodeListString = JsonConvert.SerializeObject (popupStoreCodeList.ToArray ());
            return client.request (handle => {
                if(handle.isSucceed) {
                    // The success branch expects an object keyed by each code as text, such as
                    // {"101":true,"205":false}; a null payload would throw on the indexer below.
                    var results = (Newtonsoft.Json.Linq.JObject) handle.response.result;
                    // The loop reads popupStoreCodeList when the reply is handled, not when it was
                    // serialized, so changes made to the list in between change which keys are
                    // read.
                    for (var i = 0; i < popupStoreCodeList.Count; i++)
                    {
                        var code = popupStoreCodeList[i].ToString();
                        // A code missing from the reply gives a null token here, and calling
                        // ToObject on it throws, which skips the remaining codes and the callback.
                        var result = results[code].ToObject<bool>();
                        if (availableListener != null)
                        {
                            // The listener gets the list position, not the code: with the example
                            // above it is called as (0, true) and then (1, false).
                            availableListener(i, result);
                        }
                    }
                }
                // The callback runs after every listener call. It also runs when the request
                // failed, in which case the listener was never called.
                if (callback != null) {
                    callback (handle);
                }

            }, true, "Store", "isAvailablePopupStore", popupStoreCodeListString);
        }

        /// <summary>
        /// 추천 아이템 구매
        /// </summary>
        /// <param name="callback">타입 Response/List 반환</param>
        public static NetworkHandler buyRecommendItemBegin (Action<NetworkHandler, 
            long?> callback, short code, string clientVersion, Device device) {
            // Begin step for the server method buyRecommendItemBegin, sending code and device; on
            // success the reply is unboxed to long, as in the other Begin methods.
            return client.request (handle => {
                long? result = null;
                if (handle.isSucceed) {
                    result = (long) handle.response.result;
                }
                if (callback != null) {
                    callback (handle, result);
                }
            }, true, "Store", "buyRecommendItemBegin", code, (short) device);
        }


        /// <summary>
        /// Maps an object reply onto RecentProvideWithEvents, as buyDiamondCheck does, for the
        /// server method buyRecommendItemCheck.
        /// </summary>
        public static NetworkHandler buyRecommendItemCheck (Action<NetworkHandler, 
            RecentProvideWithEvents> callback, long purchaseObjectID, string base64EncodedReceipt, 
            Device device) {
            return client.request (handle => {
                RecentProvideWithEvents returnValue = null;
                if (handle.isSucceed && handle.response.result != null) {
                    var result = (Newtonsoft.Json.Linq.JObject) handle.response.result;
                    returnValue = result.ToObject<RecentProvideWithEvents> ();
                }

                if (callback != null) {
                    callback (handle, returnValue);
                }
            }, true, "Store", "buyRecommendItemCheck", purchaseObjectID, base64EncodedReceipt, (short) 
                device);
        }

        /// <summary>
        /// 멤버십 적용 상품 리스트
        /// </summary>
        /// <param name="callback">타입 Response/List 반환</param>
        public static NetworkHandler getMembership (Action<NetworkHandler, 
            List<MembershipEntity>> callback) {
            // Maps an array reply to a MembershipEntity list, passing true as the flag, as
            // getPurchaseEvent does.
            return client.request (handle => {
                List<MembershipEntity> result = null;
                if (handle.isSucceed && handle.response.result != null) {
                    var results = (Newtonsoft.Json.Linq.JArray) handle.response.result;
                    result = results.ToObject<List<MembershipEntity>> ();
                }
                if (callback != null) {
                    callback (handle, result);
                }
            }, true,
                "Store", "getMembership");
        }
    }
}
