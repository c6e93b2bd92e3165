using System;
using System.Collections.Generic;
using UnityEngine;

namespace Quaretra
{
    /// <summary>
    /// Timed callbacks driven by the frame loop, in real (unscaled) seconds. A wait that locks the
    /// screen raises screen-lock channel 7774 while it runs and makes IsActive true, which holds
    /// off the back key.
    /// </summary>
    public static class Wait
    {
        /// <summary>
        /// The handle of one wait, for Stop and Complete.
        /// </summary>
        public class Data
        {
            internal float seconds;
            internal float elapsed;
            internal bool isLock;
            internal bool isProgress;
            internal bool isDone;
            internal Action<Data> callback;
        }

        /// <summary>
        /// Runs the waits once per frame.
        /// </summary>
        private class Runner : MonoBehaviour
        {
            private void Update()
            {
                Wait.Update(Time.unscaledDeltaTime);
            }
        }

        private static readonly List<Data> waits = new List<Data>();
        private static Runner runner;
        private static int lockCount;

        /// <summary>
        /// True while a wait that locks the screen runs.
        /// </summary>
        public static bool IsActive
        {
            get { return 0 < lockCount; }
        }

        /// <summary>
        /// Calls callback once, after sec seconds.
        /// </summary>
        public static Data Active(float sec, bool isLock, Action<Data> callback)
        {
            return Add(sec, isLock, callback, false);
        }

        /// <summary>
        /// Calls callback every frame until sec seconds have passed or the wait is stopped.
        /// </summary>
        public static Data ActiveWithProgress(float sec, bool isLock, Action<Data> callback)
        {
            return Add(sec, isLock, callback, true);
        }

        /// <summary>
        /// Ends the wait without calling its callback again.
        /// </summary>
        public static void Stop(Data data)
        {
            End(data);
        }

        /// <summary>
        /// Ends the wait now. A plain wait calls its callback at once; a progress wait, whose
        /// callback is the one usually asking, is only ended.
        /// </summary>
        public static void Complete(Data data)
        {
            if (null == data || data.isDone)
            {
                return;
            }

            End(data);

            if (!data.isProgress && null != data.callback)
            {
                data.callback(data);
            }
        }

        private static Data Add(float sec, bool isLock, Action<Data> callback, bool isProgress)
        {
            if (!runner)
            {
                // Waits left from a runner that was destroyed can never finish.
                waits.Clear();
                lockCount = 0;

                GameObject go = new GameObject("Wait");
                UnityEngine.Object.DontDestroyOnLoad(go);
                runner = go.AddComponent<Runner>();
            }

            Data data = new Data();
            data.seconds = sec;
            data.isLock = isLock;
            data.isProgress = isProgress;
            data.callback = callback;
            waits.Add(data);

            if (isLock)
            {
                ++lockCount;
                if (1 == lockCount)
                {
                    Ext.Event.BroadcastTunnel<int, bool>.Notify(7774, true);
                }
            }

            return data;
        }

        private static void End(Data data)
        {
            if (null == data || data.isDone)
            {
                return;
            }

            data.isDone = true;
            waits.Remove(data);

            if (data.isLock)
            {
                --lockCount;
                if (0 == lockCount)
                {
                    Ext.Event.BroadcastTunnel<int, bool>.Notify(7774, false);
                }
            }
        }

        private static void Update(float deltaTime)
        {
            Data[] current = waits.ToArray();
            for (int i = 0; i < current.Length; ++i)
            {
                Data data = current[i];
                if (data.isDone)
                {
                    continue;
                }

                data.elapsed += deltaTime;

                if (data.isProgress)
                {
                    if (null != data.callback)
                    {
                        data.callback(data);
                    }
                    if (data.seconds <= data.elapsed)
                    {
                        End(data);
                    }
                }
                else if (data.seconds <= data.elapsed)
                {
                    End(data);
                    if (null != data.callback)
                    {
                        data.callback(data);
                    }
                }
            }
        }
    }
}
