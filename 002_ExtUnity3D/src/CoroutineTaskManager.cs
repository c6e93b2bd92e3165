/*
 * Runs coroutines on one long-lived component whose instance is kept in a static field. Awake
 * marks the component to survive scene loads and stores itself there, and the static methods route
 * start and stop requests to that instance. AddTask returns null when there is no instance, when
 * its GameObject is inactive, or when StartCoroutine throws, so callers must be ready for a null
 * handle. OnDestroy clears the field only when the destroyed component is the stored one.
 */
using System;
using System.Collections;
using UnityEngine;

namespace Ext.Unity3D
{
    /// <summary>
    /// Coroutine task manager
    /// </summary>
    public sealed class CoroutineTaskManager : MonoBehaviour
    {
        public enum STATE { Sleep, Wait, Run }

        #region self instance
        /// <summary>
        /// Holds the most recently awakened instance; a later Awake overwrites it.
        /// </summary>
        private static CoroutineTaskManager Singleton = null;
        #endregion

        #region singleton methods

        /// <summary>
        /// add a task
        /// </summary>
        /// <param name="routine"></param>
        public static Coroutine AddTask(IEnumerator routine)
        {
            try
            {
                // activeSelf reads only this object's own flag, not whether its parents are
                // active.
                if (Singleton && Singleton.gameObject.activeSelf)
                {
                    return Singleton.StartCoroutine(routine);
                }
            }
            catch (Exception) { }
            return null;
        }

        /// <summary>
        /// stop all task
        /// </summary>
        public static void ClearTasks()
        {
            if (Singleton)
            {
                Singleton.StopAllCoroutines();
            }
        }

        /// <summary>
        /// stop a task
        /// </summary>
        /// <param name="co"></param>
        public static void RemoveTask(Coroutine co)
        {
            try
            {
                // A null handle returns at once, so a failed AddTask result can be passed here
                // directly.
                if (co == null) return;
                if (Singleton)
                {
                    Singleton.StopCoroutine(co);
                }
            }
            catch (Exception) { }
        }

        #endregion

        #region monobehaviour methods

        private void Awake()
        {
            DontDestroyOnLoad(this);
            Singleton = this;
        }

        private void OnDestroy()
        {
            if (this == Singleton)
            {
                Singleton = null;
            }
        }

        #endregion
    }
}
