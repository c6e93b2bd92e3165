using System;
using System.Collections;
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.Networking;

namespace Ext.Unity3D
{
    /// <summary>
    /// Application helpers and extension members on Unity types.
    /// </summary>
    public static class UnityExtension
    {
        #region application

        public static void Quit()
        {
            Application.Quit();
        }

        /// <summary>
        /// Unloads assets nothing uses and collects garbage.
        /// </summary>
        public static void UnloadUnusedAndGC()
        {
            Resources.UnloadUnusedAssets();
            GC.Collect();
        }

        /// <summary>
        /// A random int in [0, max).
        /// </summary>
        public static int Random(this int max)
        {
            return UnityEngine.Random.Range(0, max);
        }

        #endregion

        #region GameObject

        public static void Destroy(this GameObject go)
        {
            UnityEngine.Object.Destroy(go);
        }

        /// <summary>
        /// Runs Awake of the scripts of an object that was never active, by activating it once;
        /// its active state stays as it was.
        /// </summary>
        public static void ForceAwake(this GameObject go)
        {
            if (!go || go.activeSelf)
            {
                return;
            }
            go.SetActive(true);
            go.SetActive(false);
        }

        #endregion

        #region Transform

        /// <summary>
        /// Scales hidden transforms had before HideTransform, by transform.
        /// </summary>
        private static readonly ConditionalWeakTable<Transform, StrongBox<Vector3>> HiddenScales = new ConditionalWeakTable<Transform, StrongBox<Vector3>>();

        /// <summary>
        /// The component T on the transform at path below t (t itself for a null or empty path);
        /// null when either is missing.
        /// </summary>
        public static T FindComponent<T>(this Transform t, string path = null) where T : Component
        {
            if (!t)
            {
                return null;
            }
            Transform target = string.IsNullOrEmpty(path) ? t : t.Find(path);
            return target ? target.GetComponent<T>() : null;
        }

        /// <summary>
        /// Hides the transform without deactivating it (its scripts keep running): its scale
        /// becomes zero, and ShowTransform gives the old scale back.
        /// </summary>
        public static void HideTransform(this Transform t)
        {
            if (!t || t.IsHideTransform())
            {
                return;
            }
            HiddenScales.Add(t, new StrongBox<Vector3>(t.localScale));
            t.localScale = Vector3.zero;
        }

        public static void ShowTransform(this Transform t)
        {
            StrongBox<Vector3> scale;
            if (!t || !HiddenScales.TryGetValue(t, out scale))
            {
                return;
            }
            HiddenScales.Remove(t);
            t.localScale = scale.Value;
        }

        public static bool IsHideTransform(this Transform t)
        {
            StrongBox<Vector3> scale;
            return t && HiddenScales.TryGetValue(t, out scale);
        }

        #endregion

        #region Animation

        /// <summary>
        /// Plays the default clip even when it is playing already; rewind restarts it, otherwise it
        /// goes on from the time its state holds.
        /// </summary>
        public static void ForcePlay(this Animation anim, bool rewind = true)
        {
            if (!anim)
            {
                return;
            }
            if (rewind)
            {
                anim.Rewind();
            }
            anim.Play();
        }

        /// <summary>
        /// Stops every clip; rewind also puts them back to their start.
        /// </summary>
        public static void ForceStop(this Animation anim, bool rewind = true)
        {
            if (!anim)
            {
                return;
            }
            if (rewind)
            {
                anim.Rewind();
            }
            anim.Stop();
        }

        /// <summary>
        /// show: activates the object and plays its animation from the start; otherwise stops it
        /// and deactivates the object.
        /// </summary>
        public static void AnimationPlayAndShow(this Animation anim, bool show = true)
        {
            if (!anim)
            {
                return;
            }
            if (show)
            {
                anim.gameObject.SetActive(true);
                anim.ForcePlay(true);
            }
            else
            {
                anim.Stop();
                anim.gameObject.SetActive(false);
            }
        }

        #endregion

        #region web request

        public enum HeaderType
        {
            /// <summary>Body sent as application/json.</summary>
            Json,
        }

        /// <summary>
        /// A POST request and, once answered, its outcome. callback gets this object back with
        /// isSuccess (an answer came, whatever its status), isTimeOut, responseCode and
        /// response_byte filled.
        /// </summary>
        public class RequestData
        {
            public readonly string url;
            public readonly byte[] body;
            public readonly Action<RequestData> callback;

            /// <summary>
            /// Seconds before the request is abandoned; 0 or less waits as long as it takes.
            /// </summary>
            public readonly int timeout;

            public bool isSuccess;
            public bool isTimeOut;
            public long responseCode;
            public byte[] response_byte;
            public string error;

            public RequestData(string url, byte[] body, Action<RequestData> callback, int timeout)
            {
                this.url = url;
                this.body = body;
                this.callback = callback;
                this.timeout = timeout;
            }

            public IEnumerator UnityWebRequestFromJson(HeaderType headerType = HeaderType.Json)
            {
                return UnityExtension.UnityWebRequestFromJson(this, headerType);
            }
        }

        /// <summary>
        /// Coroutine that posts data.body to data.url and then calls data.callback.
        /// </summary>
        public static IEnumerator UnityWebRequestFromJson(RequestData data, HeaderType headerType = HeaderType.Json)
        {
            using (UnityWebRequest request = new UnityWebRequest(data.url, "POST"))
            {
                request.uploadHandler = new UploadHandlerRaw(data.body);
                request.downloadHandler = new DownloadHandlerBuffer();
                if (headerType == HeaderType.Json)
                {
                    request.SetRequestHeader("Content-Type", "application/json");
                }
                if (0 < data.timeout)
                {
                    request.timeout = data.timeout;
                }

                yield return request.SendWebRequest();

                data.error = request.error;
                data.responseCode = request.responseCode;
                data.isTimeOut = request.isNetworkError && request.error != null && 0 <= request.error.IndexOf("timeout", StringComparison.OrdinalIgnoreCase);
                data.isSuccess = !request.isNetworkError;
                data.response_byte = request.downloadHandler.data;
            }

            if (data.callback != null)
            {
                data.callback(data);
            }
        }

        #endregion
    }
}
