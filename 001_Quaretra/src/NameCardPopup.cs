/*
 * Shows a name card preview built from the Param and lets the player flip it by playing one rotate
 * clip forwards or backwards. OnReverse toggles the side flag and passes it to Reverse, which
 * picks the direction and start point.
 */
using Ext.Unity3D;
using Mina.Wrapper;
using UnityEngine;

namespace Quaretra
{
    /// <summary>
    /// ネームカードプレビュー
    /// </summary>
    public class NameCardPopup : Popup
    {
        public class Param : Popup.Param
        {
            public NameCardView.Param nameCardParam;
        }

        [SerializeField] private NameCardView nameCard;
        [SerializeField] private Animation nameCardAnim;

        /// <summary>
        /// False while the front is shown; each OnReverse toggles it, starting from false.
        /// </summary>
        private bool isReverse;

        protected override void OnBuild()
        {
            base.OnBuild();

            var p = (Param)paramBuffer;

            SetNamecard(p);
        }

        public void SetNamecard(Param p)
        {
            nameCard.Refresh(p.nameCardParam);
        }

        public void OnReverse()
        {
            SoundFx.Play(AssetPathControl.SOUND_SLIDE_SCROLL);
            isReverse = !isReverse;
            Reverse(isReverse);
        }

        private void Reverse(bool isReverse)
        {
            // Both directions use the "namecard_rotate" state, so that clip must exist on the
            // Animation.
            nameCardAnim.clip = nameCardAnim["namecard_rotate"].clip;
            var animState = nameCardAnim["namecard_rotate"];

            // Forward flip: when idle it starts from 0; while playing it keeps the current time,
            // so the card turns around from where it is.
            if (isReverse)
            {
                animState.speed = 1f;

                if (nameCardAnim.isPlaying)
                {
                    animState.normalizedTime = animState.normalizedTime;
                }
                else
                {
                    animState.normalizedTime = 0.0f;
                } 
            }
            else
            {
                // Backward flip runs at speed -1, starting from the end (1) when idle.
                animState.speed = -1f;
                
                if (nameCardAnim.isPlaying)
                {
                    animState.normalizedTime = animState.normalizedTime;
                }
                else
                {
                    animState.normalizedTime = 1f;
                }
            }

            nameCardAnim.ForcePlay();
        }
    }
}
