using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;

using Newtonsoft.Json;

using UnityEngine;
using UnityEngine.Networking;

namespace Quaretra.Network
{
    /// <summary>
    /// The game's HTTP client (one instance). Requests wait in a queue and go out one at a time:
    /// each is a JSON Protocol.Request POSTed to <see cref="endpoint"/>; what the envelope does not
    /// carry (access token, user id, api and asset versions, the ignore-asset flag) goes alongside
    /// as headers. The frame loop drives it: NetworkControl.Update calls
    /// <see cref="NetworkHandler.updateDispose"/> every frame, which sends the next request and
    /// delivers finished ones.
    ///
    /// Wire (the game server stand-in answers the same way):
    ///   POST {endpoint}
    ///   Content-Type: application/json (text/plain when the body is encrypted)
    ///   X-User-Id: userObjectId          X-Api-Version: apiVersion
    ///   X-Access-Token: accessToken      X-Asset-Version: assetVersion
    ///   (omitted while empty)            X-Ignore-Asset: true|false
    ///   X-Cipher-IV: Base64 of 16 bytes (only when the body is encrypted)
    ///   body: {"class":..,"method":..,"params":[..]}
    /// The answer is HTTP 200 with {"code":..,"result":..,"invoke":[..]}; any other HTTP status or
    /// a connection failure ends the request in HTTP_ERROR (-32002).
    ///
    /// Encryption (isCryption, manifest "cry"): the plainest working scheme. The request body is
    /// Cipher.encrypt(iv, json) (AES-256-CBC, Base64 text) with a fresh random IV sent in the
    /// X-Cipher-IV header; the server answers with its own fresh IV in an X-Cipher-IV response
    /// header and the response body encrypted the same way. Both sides use the key of the Cipher
    /// class (GAME_CIPHER_KEY).
    /// </summary>
    public class Client
    {
        const string HeaderUserId = "X-User-Id";
        const string HeaderAccessToken = "X-Access-Token";
        const string HeaderApiVersion = "X-Api-Version";
        const string HeaderAssetVersion = "X-Asset-Version";
        const string HeaderIgnoreAsset = "X-Ignore-Asset";
        const string HeaderCipherIV = "X-Cipher-IV";

        public static readonly Client instance = new Client();

        /// <summary>Server API address (manifest "api"); "error" and "except" are NetworkControl's sentinels.</summary>
        public static string endpoint;
        /// <summary>Request and response bodies go through Network/Cipher/Cipher.cs.</summary>
        public static bool isCryption;
        public static int assetVersion;
        public static int apiVersion;
        public static string accessToken;
        public static long userObjectId;
        public static long sessionId;

        static readonly Dictionary<string, Action<object[]>> InvokeListeners = new Dictionary<string, Action<object[]>>();
        static Action<NetworkHandler> ExceptionHandler;

        // Parsing keeps date-like strings as strings; whole numbers come out as Int64 (boxed long)
        // and objects/arrays as JObject/JArray, which is how the commands cast `result`.
        static readonly JsonSerializerSettings ResponseSettings = new JsonSerializerSettings
        {
            DateParseHandling = DateParseHandling.None,
        };

        readonly LinkedList<NetworkHandler> queue = new LinkedList<NetworkHandler>();
        NetworkHandler current;

        public bool isPaused { get; private set; }

        Client()
        {
        }

        /// <summary>
        /// Registers a listener for a server-directed "invoke" (run before the request's callback).
        /// </summary>
        public static void registInvokeListener(string method, Action<object[]> listener)
        {
            Action<object[]> old;
            InvokeListeners.TryGetValue(method, out old);
            InvokeListeners[method] = old + listener;
        }

        /// <summary>
        /// While a handler is registered it gets every finished request in place of the request's
        /// callback (ApiExceptControl.Except, which calls the callback itself).
        /// </summary>
        public static void registExceptionHandler(Action<NetworkHandler> handler)
        {
            ExceptionHandler = handler;
        }

        public static void unregistExceptionHandler(Action<NetworkHandler> handler)
        {
            if (ExceptionHandler == handler)
                ExceptionHandler = null;
        }

        /// <summary>
        /// Queues a call of server method clazz.method with paramz at the back of the queue.
        /// </summary>
        public NetworkHandler request(Action<NetworkHandler> callback, bool ignoreAsset, string clazz, string method, params object[] paramz)
        {
            var handle = new NetworkHandler(callback, ignoreAsset, clazz, method, paramz);
            queue.AddLast(handle);
            return handle;
        }

        /// <summary>
        /// Same as request, but the call goes ahead of every queued one.
        /// </summary>
        public NetworkHandler requestFront(Action<NetworkHandler> callback, bool ignoreAsset, string clazz, string method, params object[] paramz)
        {
            var handle = new NetworkHandler(callback, ignoreAsset, clazz, method, paramz);
            queue.AddFirst(handle);
            return handle;
        }

        /// <summary>
        /// Sends handle.request again (its paramz may have been edited) ahead of the queue, with the
        /// same handle, timer and options.
        /// </summary>
        public void requestRetry(NetworkHandler handle)
        {
            if (handle == current || queue.Contains(handle))
                return;
            handle.Reset();
            queue.AddFirst(handle);
        }

        /// <summary>
        /// While paused nothing is sent, no result is delivered and timers stand still.
        /// </summary>
        public void pause(bool paused)
        {
            isPaused = paused;
        }

        /// <summary>
        /// Drops the request in flight and every queued one; they end as canceled and their
        /// callbacks are not called.
        /// </summary>
        public void stopAll()
        {
            if (current != null)
            {
                current.Dispose(true);
                current.status = NetworkHandler.STATUS.Canceled;
                current = null;
            }
            foreach (var handle in queue)
                handle.status = NetworkHandler.STATUS.Canceled;
            queue.Clear();
        }

        void Update(float deltaTime)
        {
            if (isPaused)
                return;

            if (current != null)
            {
                var handle = current;
                if (handle.web.isDone)
                {
                    current = null;
                    Receive(handle);
                }
                else if (handle.timer > 0f)
                {
                    handle.elapsed += deltaTime;
                    if (handle.elapsed >= handle.timer)
                    {
                        current = null;
                        handle.Dispose(true);
                        Finish(handle, NetworkHandler.STATUS.FailedTimeout, ResponseCode.TIMEOUT, null, "timeout");
                    }
                }
            }

            // Requests with a timer that waited too long in the queue are dropped unsent.
            List<NetworkHandler> expired = null;
            foreach (var handle in queue)
            {
                if (handle.timer <= 0f || handle.disposeTimer < 0f)
                    continue;
                handle.elapsed += deltaTime;
                if (handle.elapsed >= handle.disposeTimer)
                    (expired ?? (expired = new List<NetworkHandler>())).Add(handle);
            }
            if (expired != null)
            {
                foreach (var handle in expired)
                {
                    // An earlier callback may have taken it out already (stopAll).
                    if (queue.Remove(handle))
                        Finish(handle, NetworkHandler.STATUS.FailedTimeout, ResponseCode.TIMEOUT_AND_DISPOSE, null, "timeout");
                }
            }

            // A callback may have paused the client or sent something already.
            if (current == null && !isPaused && queue.Count > 0)
            {
                var next = queue.First.Value;
                queue.RemoveFirst();
                Send(next);
            }
        }

        void Send(NetworkHandler handle)
        {
            current = handle;
            handle.status = NetworkHandler.STATUS.Sending;
            handle.elapsed = 0f;
            handle.encrypted = isCryption;

            try
            {
                string json = JsonConvert.SerializeObject(handle.request);
                string iv = null;
                string body = json;
                if (handle.encrypted)
                {
                    var ivBytes = new byte[16];
                    RandomNumberGenerator.Fill(ivBytes);
                    iv = Convert.ToBase64String(ivBytes);
                    body = Quaretra.Network.Cipher.Cipher.encrypt(ivBytes, json);
                }

                var web = new UnityWebRequest(endpoint, "POST");
                web.uploadHandler = new UploadHandlerRaw(Encoding.UTF8.GetBytes(body));
                web.downloadHandler = new DownloadHandlerBuffer();
                web.SetRequestHeader("Content-Type", handle.encrypted ? "text/plain" : "application/json");
                web.SetRequestHeader(HeaderUserId, userObjectId.ToString());
                if (!string.IsNullOrEmpty(accessToken))
                    web.SetRequestHeader(HeaderAccessToken, accessToken);
                web.SetRequestHeader(HeaderApiVersion, apiVersion.ToString());
                web.SetRequestHeader(HeaderAssetVersion, assetVersion.ToString());
                web.SetRequestHeader(HeaderIgnoreAsset, handle.request.ignoreAsset ? "true" : "false");
                if (iv != null)
                    web.SetRequestHeader(HeaderCipherIV, iv);

                handle.web = web;
                web.SendWebRequest();
            }
            catch (Exception e)
            {
                // An address that is no URL (null, "error", "except") fails like a connection.
                handle.Dispose(true);
                current = null;
                Finish(handle, NetworkHandler.STATUS.FailedHttp, ResponseCode.HTTP_ERROR, null, e.Message);
            }
        }

        void Receive(NetworkHandler handle)
        {
            var web = handle.web;
            if (web.responseCode != 200)
            {
                string error = !string.IsNullOrEmpty(web.error) ? web.error : web.responseCode.ToString();
                handle.Dispose(false);
                Finish(handle, NetworkHandler.STATUS.FailedHttp, ResponseCode.HTTP_ERROR, null, error);
                return;
            }

            Protocol.Response response = null;
            string failure = null;
            try
            {
                string text = web.downloadHandler.text;
                if (handle.encrypted)
                {
                    string iv = web.GetResponseHeader(HeaderCipherIV);
                    text = string.IsNullOrEmpty(iv) ? null : Quaretra.Network.Cipher.Cipher.decrypt(Convert.FromBase64String(iv), text);
                    if (text == null)
                        failure = "response not decrypted";
                }
                if (text != null)
                {
                    response = JsonConvert.DeserializeObject<Protocol.Response>(text, ResponseSettings);
                    if (response == null)
                        failure = "empty response";
                }
            }
            catch (Exception e)
            {
                failure = "invalid response: " + e.Message;
            }
            handle.Dispose(false);

            if (failure != null)
            {
                Finish(handle, NetworkHandler.STATUS.FailedHttp, ResponseCode.HTTP_ERROR, null, failure);
                return;
            }

            Finish(handle, response.code == NetworkHandler.SucceedCode ? NetworkHandler.STATUS.Succeed : NetworkHandler.STATUS.Failed,
                response.code, response, null);
        }

        /// <summary>
        /// Records the outcome, runs the response's invoke listeners, then hands the handle to the
        /// exception handler when one is registered, otherwise to the request's callback.
        /// </summary>
        void Finish(NetworkHandler handle, NetworkHandler.STATUS status, int code, Protocol.Response response, string httpErrorStatus)
        {
            handle.status = status;
            handle.code = code;
            handle.response = response;
            handle.httpErrorStatus = httpErrorStatus;

            NetworkHandler.lastInstance = handle.ToString();
            if (code != NetworkHandler.SucceedCode)
                NetworkHandler.lastErrorCode = code;

            if (response != null && response.invoke != null)
            {
                foreach (var invoke in response.invoke)
                {
                    Action<object[]> listener;
                    if (invoke == null || invoke.method == null || !InvokeListeners.TryGetValue(invoke.method, out listener))
                        continue;
                    try
                    {
                        listener(invoke.paramz ?? new object[0]);
                    }
                    catch (Exception e)
                    {
                        Debug.LogException(e);
                    }
                }
            }

            try
            {
                if (ExceptionHandler != null)
                    ExceptionHandler(handle);
                else if (handle.request.callback != null)
                    handle.request.callback(handle);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        /// <summary>
        /// One request: what was asked (request), how it ended (status, code, response) and its
        /// options (timer, external option flag).
        /// </summary>
        public class NetworkHandler
        {
            public const int SucceedCode = ResponseCode.OK;

            public enum STATUS
            {
                Waiting,
                Sending,
                Succeed,
                /// <summary>The server answered with a code other than SucceedCode.</summary>
                Failed,
                FailedHttp,
                FailedTimeout,
                Canceled,
            }

            /// <summary>
            /// The envelope sent to the server plus what travels beside it.
            /// </summary>
            public class Request : Protocol.Request
            {
                [JsonIgnore]
                public Action<NetworkHandler> callback;
                [JsonIgnore]
                public bool ignoreAsset;
            }

            /// <summary>Code of the last request that did not succeed.</summary>
            public static int lastErrorCode;
            /// <summary>Description of the last finished request (sent along with crash reports).</summary>
            public static string lastInstance;
            /// <summary>False (during play) stops the per-frame work: nothing is sent or delivered and timers stand still.</summary>
            public static bool updateDisposeEnabled = true;

            public readonly Request request;
            public STATUS status { get; internal set; }
            public int code { get; internal set; }
            public Protocol.Response response { get; internal set; }
            public string httpErrorStatus { get; internal set; }
            public int externalOptionFlag { get; private set; }

            public bool isSucceed { get { return status == STATUS.Succeed; } }
            public bool isFailed { get { return status == STATUS.Failed || status == STATUS.FailedHttp || status == STATUS.FailedTimeout; } }
            public bool isCanceled { get { return status == STATUS.Canceled; } }

            internal float timer;
            internal float disposeTimer;
            internal float elapsed;
            internal bool encrypted;
            internal UnityWebRequest web;

            internal NetworkHandler(Action<NetworkHandler> callback, bool ignoreAsset, string clazz, string method, object[] paramz)
            {
                request = new Request
                {
                    callback = callback,
                    ignoreAsset = ignoreAsset,
                    clazz = clazz,
                    method = method,
                    paramz = paramz ?? new object[0],
                };
                status = STATUS.Waiting;
            }

            /// <summary>
            /// Runs the client for this frame; NetworkControl.Update calls it every frame.
            /// </summary>
            public static void updateDispose()
            {
                if (!updateDisposeEnabled)
                    return;
                instance.Update(Time.unscaledDeltaTime);
            }

            /// <summary>
            /// Time limits, counted on the frames the client runs (not while paused or during
            /// play). seconds: once sent, a request with no answer after seconds is aborted and
            /// fails with TIMEOUT (-32003). disposeSeconds: a request still waiting in the queue
            /// after disposeSeconds (default: seconds) is disposed unsent and fails with
            /// TIMEOUT_AND_DISPOSE (-32004); a negative value (purchases, the client-IP probe) never
            /// drops it from the queue. Without a timer a request waits as long as it takes.
            /// </summary>
            public NetworkHandler setTimer(float seconds, float disposeSeconds = 0f)
            {
                timer = seconds;
                disposeTimer = disposeSeconds == 0f ? seconds : disposeSeconds;
                return this;
            }

            /// <summary>
            /// Flags read by the exception handler (ApiExceptControl.FLAG_IGNORE: the callback gets
            /// the error, no popup).
            /// </summary>
            public NetworkHandler setExternalOption(int flag)
            {
                externalOptionFlag = flag;
                return this;
            }

            internal void Reset()
            {
                status = STATUS.Waiting;
                code = 0;
                response = null;
                httpErrorStatus = null;
                elapsed = 0f;
            }

            internal void Dispose(bool abort)
            {
                if (web == null)
                    return;
                if (abort && !web.isDone)
                    web.Abort();
                web.Dispose();
                web = null;
            }

            public override string ToString()
            {
                return string.Format("{0}.{1} status:{2} code:{3} http:{4}", request.clazz, request.method, status, code, httpErrorStatus);
            }
        }
    }
}
