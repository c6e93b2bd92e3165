/*
 * Shows one on-screen message through a static instance and keeps it fully visible for a given
 * time. It then fades it out over 0.2 seconds, hides it and runs an optional callback. Timing uses
 * unscaled time, so it keeps running when Time.timeScale is 0. Update moves from the display phase
 * to the fade phase through Fade and finishes with Complete. When the toast was opened as
 * touchable, a pointer release can start the fade early.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace Quaretra
{
    public class Toast : View, IPointerUpHandler
    {
        [SerializeField]
        Image background;

        [SerializeField]
        Text label;

        bool isActive;      //"true", until complete event.
        bool isFade;
        bool isTouchable;
        float timeStart;
        float timeLength;
        float progress;
        Action completeCallback;


        /// <summary>
        /// Set by the most recent Awake; the static Active does nothing until a Toast has woken.
        /// </summary>
        static Toast instance = null;
        public static bool IsActive
        {
            get { return (null != instance ? instance.isActive : false); }
        }

        void Awake()
        {
            instance = this;
        }

        void Update()
        {
            if (false == IsActive)
            {
                return;
            }

            // A zero or negative length gives 1 at once. Example: with a length of 2 s, 1 s
            // elapsed gives 0.5; during the fade, 0.1 s in gives alpha 0.5.
            progress = (0f < timeLength ? Mathf.Clamp01((Time.unscaledTime - timeStart) / timeLength) : 1f);
            if (isFade)
            {
                float alpha = 1f - progress;
                background.canvasRenderer.SetAlpha(alpha);
                label.canvasRenderer.SetAlpha(alpha);

                if (1f == progress)
                {
                    Complete();
                }
            }
            else if (1f == progress)
            {
                // The display phase has ended, so the same timer is reused for the 0.2 s fade.
                Fade();
            }
        }

        public static void Active(string text, bool isTouchable, float timeLength, Action callback = null)
        {
            if (null == instance)
            {
                return;
            }

            instance.Active();
            instance.isActive = true;
            instance.isFade = false;
            instance.isTouchable = isTouchable;
            instance.background.canvasRenderer.SetAlpha(1f);
            instance.label.canvasRenderer.SetAlpha(1f);
            instance.label.text = text;
            instance.timeStart = Time.unscaledTime;
            instance.timeLength = timeLength;
            instance.progress = 0f;
            instance.completeCallback = callback;
        }

        void Fade()
        {
            isFade = true;
            timeStart = Time.unscaledTime;
            timeLength = 0.2f;
            progress = 0f;
        }

        void Complete()
        {

            Inactive();
            isActive = false;
            progress = 1f;
            if (null != completeCallback)
            {
                // The field is cleared before the call, so a callback that calls Active with a new
                // callback keeps that new one.
                Action callback = completeCallback;
                completeCallback = null;
                callback();
            }
        }

        #region IPointerUpHandler

        public void OnPointerUp(PointerEventData eventData)
        {
            if (isTouchable)
            {
                // Restarts the 0.2 s fade from full alpha, even when a fade is already running.
                Fade();
            }
        }

        #endregion  // IPointerUpHandler
    }
}
