/*
 * Plays the card-pack opening. Open shows the pack and a light matching the card grade, then loops
 * an idle clip until the player taps. OnTouch switches to the open clip, disables the button and
 * starts OnOpenTask. That task waits for the clip to end and then calls the callback given to Open
 * with false. The state field is shared by IsLoop, OnTouch and SetState, and Close drops the
 * pending callback so a running task calls nothing.
 */
using Ext.Async;
using Ext.Unity3D;
using Ext.Unity3D.UI;
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using Quaretra;

namespace Quaretra
{
    public class OpenCardPackView : View
    {
        private enum AnimType
        {
            Loop,
            Open,
        }

        private enum PackType
        {
            Normal,
            Premium,
            Ruby,
        }

        [SerializeField]
        private PackType type;
        [SerializeField]
        private AnimationClips anim;

        [SerializeField]
        private Image pack;
        [SerializeField]
        private SpritesComponent packSprites;

        [SerializeField]
        private Image light;
        [SerializeField]
        private SpritesComponent lightSprites;
        [SerializeField]
        private RectTransform lightS;
        [SerializeField]
        private RectTransform lightR;

        [SerializeField]
        private Image fraction;
        [SerializeField]
        private ExpandButton btnTouch;

        private AnimType state;
        private Action<bool> nextCallback;
        private Action soundListener;

        public bool IsLoop { get => state == AnimType.Loop; }

        public void Open(Action<bool> nextCallback, int packSpriteIndex, string touchText, CardGrade grade, Action soundListener)
        {
            this.nextCallback = nextCallback;
            this.soundListener = soundListener;
            gameObject.SetActive(true);
            pack.sprite = packSprites.GetSprite(packSpriteIndex);
            pack.SetNativeSize();

            // The same packSpriteIndex picks both the pack sprite and the light sprite.
            light.sprite = lightSprites.GetSprite(packSpriteIndex);
            light.SetNativeSize();
            // Grade R shows only lightR, S only lightS, and any other grade the plain light.
            if (grade == CardGrade.R)
            {
                light.gameObject.SetActive(false);
                lightS.gameObject.SetActive(false);
                lightR.gameObject.SetActive(true);
            }
            else if (grade == CardGrade.S)
            {
                light.gameObject.SetActive(false);
                lightS.gameObject.SetActive(true);
                lightR.gameObject.SetActive(false);
            }
            else
            {
                light.gameObject.SetActive(true);
                lightS.gameObject.SetActive(false);
                lightR.gameObject.SetActive(false);
            }
            
            // Only Normal packs copy the pack sprite into fraction; other pack types leave
            // fraction as it was.
            if (type == PackType.Normal)
            {
                fraction.sprite = packSprites.GetSprite(packSpriteIndex);
                fraction.SetNativeSize();
            }

            btnTouch.interactable = true;
            btnTouch.Text = touchText;
            SetState(AnimType.Loop);
        }

        public void Close()
        {
            nextCallback = null;
            gameObject.SetActive(false);
        }

        public void OnTouch()
        {
            // A tap is ignored only while a non-loop clip is still playing; in the Loop state it
            // always goes through.
            if (state != AnimType.Loop && anim.Ani.isPlaying)
            {
                return;
            }

            if (soundListener != null)
                soundListener();
            SetState(AnimType.Open);
        }

        private void SetState(AnimType state)
        {
            this.state = state;

            switch (state)
            {
                case AnimType.Loop:
                    anim.SetClip(AnimType.Loop);
                    anim.Ani.ForcePlay();
                    btnTouch.interactable = true;
                    break;
                case AnimType.Open:
                    anim.SetClip(AnimType.Open);
                    anim.Ani.ForcePlay();
                    btnTouch.interactable = false;
                    CoroutineTaskManager.AddTask(OnOpenTask());
                    break;
            }
        }

        private IEnumerator OnOpenTask()
        {
            // A destroyed Unity object compares equal to null, so once this view is destroyed the
            // signal reports cancellation and the task ends without calling back.
            CancellableSignal signal = new CancellableSignal(() => this == null);
            // Whatever grade light Open chose, opening switches to the plain light.
            light.gameObject.SetActive(true);
            lightS.gameObject.SetActive(false);
            lightR.gameObject.SetActive(false);
            // The do-while yields one frame before its first isPlaying check, then keeps waiting
            // until the open clip finishes.
            do
            {
                yield return null;
                if (CancellableSignal.IsCanceled(signal))
                {
                    yield break;
                }
            } while (anim.Ani.isPlaying);
            if (nextCallback != null)
            {
                nextCallback(false);
                // Clearing the callback makes it run at most once per Open.
                nextCallback = null;
            }
        }
    }
}
