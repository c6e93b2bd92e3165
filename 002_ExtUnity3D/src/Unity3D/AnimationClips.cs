using System;
using UnityEngine;

namespace Ext.Unity3D
{
    /// <summary>
    /// A set of clips for one Animation: SetClip picks the clip the next Play uses. Animation events
    /// of the clips call OnAnimationEvent(int), which passes the number on to EventListener.
    /// </summary>
    public class AnimationClips : MonoBehaviour
    {
        [SerializeField]
        private Animation ani = null;

        [SerializeField]
        private AnimationClip[] aniClips = null;

        public event Action<int> EventListener;

        /// <summary>
        /// The Animation played (this object's own when none is set).
        /// </summary>
        public Animation Ani
        {
            get
            {
                if (this.ani == null)
                {
                    this.ani = this.GetComponent<Animation>();
                }
                return this.ani;
            }
        }

        public AnimationClip[] AniClips
        {
            get { return this.aniClips; }
        }

        /// <summary>
        /// Makes clip index the Animation's clip; an index outside the clips changes nothing.
        /// </summary>
        public void SetClip(int index)
        {
            if (this.aniClips != null && 0 <= index && index < this.aniClips.Length && this.Ani != null)
            {
                this.Ani.clip = this.aniClips[index];
            }
        }

        /// <summary>
        /// SetClip by an enum member, whose value is the clip index.
        /// </summary>
        public void SetClip<T>(T index) where T : struct, IConvertible
        {
            this.SetClip(index.ToInt32(null));
        }

        public void RemoveAllEvents()
        {
            this.EventListener = null;
        }

        /// <summary>
        /// Target of the clips' animation events.
        /// </summary>
        public void OnAnimationEvent(int index)
        {
            Action<int> listener = this.EventListener;
            if (listener != null)
            {
                listener(index);
            }
        }
    }
}
