using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Ext.Unity3D.Cdn
{
    /// <summary>
    /// Waits for a batch of WWWFile loads: IsDone once every added load is done (or the batch is
    /// canceled), Progress is their mean progress, and Callback runs once when all are done after
    /// Start.
    /// </summary>
    public class WWWFileWaiting
    {
        private readonly List<WWWFile.Result> results = new List<WWWFile.Result>();
        private Coroutine co;
        private bool isStarted;
        private bool isCanceled;

        public Action<WWWFileWaiting> Callback;

        public void Add(WWWFile.Result result)
        {
            if (result != null)
            {
                this.results.Add(result);
            }
        }

        public bool IsDone
        {
            get
            {
                if (this.isCanceled)
                {
                    return true;
                }
                foreach (WWWFile.Result result in this.results)
                {
                    if (!result.Value.IsDone)
                    {
                        return false;
                    }
                }
                return true;
            }
        }

        public float Progress
        {
            get
            {
                if (0 == this.results.Count)
                {
                    return 1f;
                }
                float sum = 0f;
                foreach (WWWFile.Result result in this.results)
                {
                    sum += result.Value.Progress;
                }
                return sum / this.results.Count;
            }
        }

        /// <summary>
        /// Starts watching for the end of the batch (for Callback).
        /// </summary>
        public void Start()
        {
            if (this.isStarted)
            {
                return;
            }
            this.isStarted = true;
            this.co = CoroutineTaskManager.AddTask(this.OnWait());
        }

        /// <summary>
        /// Closes every load of the batch (stopping those not done); Callback does not run.
        /// </summary>
        public void Cancel()
        {
            this.isCanceled = true;
            if (this.co != null)
            {
                CoroutineTaskManager.RemoveTask(this.co);
                this.co = null;
            }
            foreach (WWWFile.Result result in this.results)
            {
                result.Close();
            }
        }

        private IEnumerator OnWait()
        {
            while (!this.IsDone)
            {
                yield return null;
            }
            this.co = null;
            if (!this.isCanceled && this.Callback != null)
            {
                this.Callback(this);
            }
        }
    }
}
