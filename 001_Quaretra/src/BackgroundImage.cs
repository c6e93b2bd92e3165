/*
 * Controls the full-screen background view, which has three parts: a base layer that switches
 * between basic and dark variants, a loading cover, and a dissolve layer that cycles through a
 * list of textures. Each layout method activates the view and chooses which of these objects show.
 * NormalLayout and CoverLayout also clear the textures, and HideDissolveLayout removes the running
 * dissolve task. Callers fill the list through AddTexture before DissolveLayout. That call starts
 * a coroutine that crossfades to the next texture every refreshTime seconds until the dissolve
 * object is disabled.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using Ext.Async;
using Ext.Debugging;
using Ext.Unity3D;
using System.Collections.Generic;

namespace Quaretra
{
    public class BackgroundImage : View
    {        
        [SerializeField]
        private GameObject          normalObj;          // base image
        [SerializeField]
        private Image               mImage;             // texture image
        /// <summary>
        /// After SetDownloadImage this raw image takes over the Basic slot of backGroundImageObjs.
        /// </summary>
        [SerializeField]
        private RawImage            rawImage;           // 서버에서 내려받은 배경화면
        /// <summary>
        /// Indexed by eBackground values; NormalLayout reads the Basic and Dark slots.
        /// </summary>
        [SerializeField]
        private GameObject[]        backGroundImageObjs; // change image

        [SerializeField]
        private Image               cover;              // loading cover image
        [SerializeField]
        private DissolveComponent   dissolve;           // dissolve droid image
        [SerializeField]
        private Animation           dissolveAnim;       // happen dissolve image

        [SerializeField]
        private List<Texture2D>     textures;           // droid images

        public static BackgroundImage Instance { get; private set; }
        public RawImage GetRawBackGround { get { return rawImage; } }

        private int                 index;              // current droid image
        public int Index { get { return this.index; } }

        /// <summary>
        /// Handle of the running dissolve task, kept so StopAnim, HideDissolveLayout and OnDestroy
        /// can remove it.
        /// </summary>
        private Coroutine           coroutine;          // droid play

        private bool                isSetBackground;    // rawBackground setting 유무

        #region Monobehaviour
        private void Awake()
        {
            Instance = this;
            AddView("background", this);
        }

        private void Start()
        {
            Inactive();
        }

        private void OnDestroy()
        {
            Instance = null;
            CoroutineTaskManager.RemoveTask(coroutine);
        }
        #endregion

        /// <summary>
        /// Only the first non-null texture is applied. The flag is set only on success, so a null
        /// texture leaves the next call free to try again.
        /// </summary>
        public void SetDownloadImage(Texture _texture)
        {
            // Setting the Texture
            if (isSetBackground != false)
                return;

            if(_texture != null)
            {
                rawImage.texture = _texture;
                // The old Basic object is hidden and the slot now points at the raw image, so
                // later NormalLayout calls toggle the downloaded picture instead of the serialized
                // one.
                backGroundImageObjs[(int)eBackground.Basic].SetActive(false);
                backGroundImageObjs[(int)eBackground.Basic] = rawImage.gameObject;

                this.isSetBackground = true;
            }
        }

        public override void Inactive()
        {
            base.Inactive();
            // base image 제외 off
            normalObj.SetActive(false);
            cover.gameObject.SetActive(false);
            dissolve.gameObject.SetActive(false);
        }

        public void NormalLayout(int index)
        {
            base.Active();
            normalObj.SetActive(true);
            backGroundImageObjs[(int)eBackground.Basic].SetActive(index == (int)eBackground.Basic);
            backGroundImageObjs[(int)eBackground.Dark].SetActive(index == (int)eBackground.Dark);
            cover.gameObject.SetActive(false);
            dissolve.gameObject.SetActive(false);
            ClearTextures();
        }

        public void CoverLayout()
        {
            base.Active();
            normalObj.SetActive(true);
            cover.gameObject.SetActive(true);
            dissolve.gameObject.SetActive(false);
            ClearTextures();
        }

        public void HideDissolveLayout()
        {
            base.Active();
            normalObj.SetActive(true);
            cover.gameObject.SetActive(true);
            CoroutineTaskManager.RemoveTask(coroutine);
            dissolve.gameObject.SetActive(false);
        }

        public void DissolveLayout(int refreshTime, int lastIndex = 0)
        {
            base.Active();
            // Unlike the other layouts, this one hides the normal layer so that only the dissolve
            // images show.
            normalObj.gameObject.SetActive(false);
            cover.gameObject.SetActive(false);
            // The task's signal tests whether the dissolve object is disabled. NormalLayout,
            // CoverLayout, HideDissolveLayout and Inactive all disable it, so switching layout
            // ends the cycle at its next check.
            dissolve.gameObject.SetActive(true);
            // dissolve play
            coroutine = CoroutineTaskManager.AddTask(
                OnPlayTask(refreshTime, lastIndex, new CancellableSignal(() => { return this.dissolve.isActiveAndEnabled == false; }))
            );
        }

        /// <summary>
        /// Clears the list and the dissolve's two texture slots, so textures must be added again
        /// before the next DissolveLayout.
        /// </summary>
        public void ClearTextures()
        {
            if (this.textures != null)
            {
                this.textures.Clear();
            }
            dissolve.SetTextures(null, null);
        }

        public void AddTexture(Texture2D texture)
        {
            if (this.textures == null)
            {
                this.textures = new List<Texture2D>();
            }
            this.textures.Add(texture);
        }

        public void StopAnim()
        {
            CoroutineTaskManager.RemoveTask(coroutine);
        }

        IEnumerator OnPlayTask(int refreshTime, int index, CancellableSignal signal)
        {
            // A single WaitForSeconds is reused for every pause between transitions.
            WaitForSeconds wfs = new WaitForSeconds(refreshTime);

            // The count is read once, so textures added during playback are never reached by the
            // modulo wrap.
            int count = this.textures.Count;
            // The public Index exposes this position, so a caller can pass it back as lastIndex to
            // resume the cycle where it stopped.
            this.index = index;
            this.dissolve.SetTextures(this.textures[this.index], null);
            while (true)
            {
                yield return wfs;
                if (CancellableSignal.IsCanceled(signal))
                {
                    yield break;
                }
                // choose texture
                var texturePrev = this.textures[this.index];
                this.index++;
                // Wraps to the start: with three textures and index 2, the index becomes 3 % 3 =
                // 0, so the third texture dissolves into the first.
                this.index %= count;
                var textureNext = this.textures[this.index];

                dissolve.SetTextures(texturePrev, textureNext);
                dissolveAnim.ForcePlay();
                // Waits frame by frame until the transition animation ends, checking cancellation
                // each frame so a layout change stops it mid-transition.
                do
                {
                    yield return null;
                    if (CancellableSignal.IsCanceled(signal))
                    {
                        yield break;
                    }
                } while (dissolveAnim.isPlaying);
            }
        }
    }
}
