using UnityEngine;

namespace Quaretra
{
    public class AnimationEvent : MonoBehaviour
    {
        [SerializeField]
        private View listener;

        // Use this for initialization
        void Start()
        {

        }

        // Update is called once per frame
        void Update()
        {

        }

        /// <summary>
        /// Called by animation events on this object. The string is forwarded to the listener view,
        /// and nothing happens without one.
        /// </summary>
        public void OnEvent(string param)
        {
            if(listener != null)
            {
                listener.OnEventAnimation(param);
            }
        }
    }
}
