/*
 * Base component that keeps two kinds of visibility apart: Active and Inactive toggle the
 * GameObject's own active flag, while Show and Hide call transform extension methods that are
 * separate from that flag. IsShown reads the second kind through IsHideTransform. The transform is
 * looked up once and then served from a cache.
 */
using UnityEngine;

namespace Ext.Unity3D
{
    /// <summary>
    /// ManagedComponent
    /// </summary>
    public abstract class ManagedComponent : MonoBehaviour
    {
        private Transform cachedTransform;

        public Transform CachedTransform
        {
            get
            {
                // Filled on first read, so the lookup happens once no matter which member asks
                // first.
                if (cachedTransform == null)
                {
                    cachedTransform = this.transform;
                }
                return cachedTransform;
            }
        }

        /// <summary>
        /// Uses activeSelf, so this can be true while a parent object is inactive.
        /// </summary>
        public bool IsActivate { get { return this.gameObject.activeSelf; } }

        public bool IsShown { get { return !this.CachedTransform.IsHideTransform(); } }

        public virtual void Active()
        {
            if (this.gameObject.activeSelf)
                return;
            this.gameObject.SetActive(true);
        }

        /// <summary>
        /// 停用
        /// </summary>
        public virtual void Inactive()
        {
            if (!this.gameObject.activeSelf)
                return;
            this.gameObject.SetActive(false);
        }

        /// <summary>
        /// 显示
        /// </summary>
        public virtual void Show()
        {
            if (this.CachedTransform != null)
                this.CachedTransform.ShowTransform();
        }

        /// <summary>
        /// 隐藏
        /// </summary>
        public virtual void Hide()
        {
            if (this.CachedTransform != null)
                this.CachedTransform.HideTransform();
        }
    }
}
