// Stand-in for the studio's NGUI layer UICache (no Unity here, nothing drawn): a serialized reference to a GameObject
// with its Transform, UISprite and Animation looked up once by Rebuild; plays and shows or stops and hides it.
using System;
using UnityEngine;

namespace com.quaretra.project.ngui
{
    [Serializable]
    public class UICache
    {
        public GameObject gameObject;
        public Transform transform;
        public UISprite sprite;
        public Animation animation;

        /// <summary>Caches the parts of go; includeChildren also looks for the sprite and animation in its children.</summary>
        public void Rebuild(GameObject go, bool includeChildren)
        {
            gameObject = go;
            if (go == null)
            {
                transform = null;
                sprite = null;
                animation = null;
                return;
            }

            transform = go.transform;
            sprite = includeChildren ? go.GetComponentInChildren<UISprite>(true) : go.GetComponent<UISprite>();
            animation = includeChildren ? go.GetComponentInChildren<Animation>(true) : go.GetComponent<Animation>();
        }

        /// <summary>True when the cache refers to a GameObject that exists (as `if (cache)` is written).</summary>
        public static implicit operator bool(UICache cache)
        {
            return null != cache && cache.gameObject;
        }

        public void Rebuild(bool includeChildren)
        {
            Rebuild(gameObject, includeChildren);
        }

        /// <summary>Makes the clip the animation's clip and sets its state back to the start.</summary>
        public void ChangeAnimByClipAndState(AnimationClip clip, AnimationState state)
        {
            if (animation != null)
            {
                animation.clip = clip;
            }
            if (state != null)
            {
                state.time = 0f;
            }
        }

        /// <summary>
        /// isShow: shows the object and plays its animation; otherwise stops the animation and hides the object.
        /// isRewind: the animation starts from (or goes back to) its beginning.
        /// </summary>
        public void AnimationPlayAndShow(bool isShow, bool isRewind)
        {
            if (isShow)
            {
                gameObject.SetActive(true);
                if (animation != null)
                {
                    if (isRewind)
                    {
                        animation.Rewind();
                    }
                    animation.Play();
                }
            }
            else
            {
                if (animation != null)
                {
                    animation.Stop();
                    if (isRewind)
                    {
                        animation.Rewind();
                    }
                }
                gameObject.SetActive(false);
            }
        }
    }
}
