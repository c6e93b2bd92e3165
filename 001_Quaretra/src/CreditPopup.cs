/*
 * Plays the credits animation with its own background music, fading out the BGM that was playing
 * and fading it back in when the popup closes. PlayCreditBGM records the earlier tracks in
 * PrevBgms, and OnClose feeds them, or a fallback track, to FadeInAudio while FadeOutAudio lowers
 * the credit track. The fade coroutines work on the static PrevBgmsFO and PrevBgmsFI lists. They
 * stop once a list is empty or once Generation changes, and OnClose bumps Generation so fades left
 * over from the opening cannot fight the closing ones. EndAnimation closes the popup when the
 * animation finishes.
 */
using Ext.Async;
using Ext.Collection.AntiGC;
using Ext.Unity3D;
using Mina;
using Wrapper = Mina.Wrapper;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Quaretra
{
    public class CreditPopup : Popup
    {
        /// <summary>
        /// These lists are shared by every instance, and the fade coroutines hold these same list
        /// objects, so clearing them elsewhere ends a running fade after its next frame.
        /// </summary>
        public static LinkedList<MiniAudio> PrevBgmsFO = new LinkedList<MiniAudio>();
        public static LinkedList<MiniAudio> PrevBgmsFI = new LinkedList<MiniAudio>();
        public static int Generation = 0;

        [SerializeField]
        private Animation anim;

        public FastArray<MiniAudio> PrevBgms = new FastArray<MiniAudio>(4);

        protected override void OnBuild()
        {
            base.OnBuild();

            var param = this.paramBuffer;

            if (SoundControl.isBGM)
            {
                PlayCreditBGM();
            }

            // The signal cancels once this popup has been destroyed, because a destroyed Unity
            // object compares equal to null.
            var signal = new CancellableSignal(() => this == null);
            CoroutineTaskManager.AddTask(EndAnimation(signal, param));
        }

        protected override void OnClose()
        {
            if (SoundControl.isBGM)
            {
                // Generation is bumped before the shared lists are cleared and refilled. The fades
                // queued by PlayCreditBGM then quit at their next check instead of working on the
                // new contents.
                Generation++;

                PrevBgmsFO.Clear();

                var prevIndex = Wrapper.BgmPlayer.FindIndex(AssetPathControl.BGM_CREDIT);
                if (-1 != prevIndex)
                {
                    PrevBgmsFO.AddLast(Wrapper.BgmPlayer.GetAt(prevIndex));
                    // Passing true closes the credit track once its volume reaches zero.
                    CoroutineTaskManager.AddTask(FadeOutAudio(PrevBgmsFO, 0.0334f, true, Generation));
                }

                PrevBgmsFI.Clear();
                var cnt = PrevBgms.Count;
                for (var i = 0; i < cnt; ++i)
                {
                    PrevBgmsFI.AddLast(PrevBgms[i]);
                }

                // With no earlier tracks to restore, the select-music scene replays its preview
                // unless it is in the default state. Every other case starts the saved BGM.
                if (PrevBgmsFI.Count == 0)
                {
                    if (SceneControl.SceneId == SceneControl.SCENE_TYPE.SelectMusic)
                    {
                        var scene = (SelectMusicScene)SceneControl.SceneInstance;
                        if (scene.State != (int)default(SelectMusicScene.StateType))
                        {
                            scene.PlayPreview();
                        }
                        else
                        {
                            PlaySaveBGM();
                        }
                    }
                    else
                    {
                        PlaySaveBGM();
                    }
                }

                if (0 < PrevBgmsFI.Count)
                {
                    CoroutineTaskManager.AddTask(FadeInAudio(PrevBgmsFI, 0.0334f, Generation));
                }

                PrevBgms.Clear();
            }
        }

        public void SpeedUp()
        {
            // SpeedUp and SpeedDown switch the credit clip between double and normal playback
            // speed, which also shortens or restores the wait in EndAnimation.
            var state = anim["credit"];
            state.speed = 2f;
        }

        public void SpeedDown()
        {
            var state = anim["credit"];
            state.speed = 1f;
        }

        public void ResetAudio()
        {
            // Emptying all three lists ends the running fades and leaves OnClose with nothing to
            // restore, so it falls back to the preview or the saved BGM.
            PrevBgms.Clear();
            PrevBgmsFO.Clear();
            PrevBgmsFI.Clear();

            Wrapper.BgmPlayer.Play(AssetPathControl.BGM_CREDIT, true, 0.7f, true);
        }

        private void PlaySaveBGM()
        {
            var audio = Wrapper.BgmPlayer.PlaySaveBgm(0f);
            PrevBgmsFI.AddLast(audio);
        }

        private void PlayCreditBGM()
        {
            var audio = Wrapper.BgmPlayer.Play(AssetPathControl.BGM_CREDIT, true, 0f, true);

            PrevBgmsFO.Clear();
            PrevBgmsFI.Clear();

            // Every player track except the new credit one is remembered in PrevBgms for OnClose
            // and queued for fade-out.
            var cnt = Wrapper.BgmPlayer.Count;
            for (var i = 0; i < cnt; ++i)
            {
                var a = Wrapper.BgmPlayer.GetAt(i);
                if (a == audio){ continue; }

                PrevBgms.Add(a);
                PrevBgmsFO.AddLast(a);
            }

            if (0 < PrevBgmsFO.Count)
            {
                CoroutineTaskManager.AddTask(FadeOutAudio(PrevBgmsFO, 0.0334f, false, Generation));
            }

            PrevBgmsFI.AddLast(audio);
            CoroutineTaskManager.AddTask(FadeInAudio(PrevBgmsFI, 0.0334f, Generation));
        }

        private IEnumerator EndAnimation(CancellableSignal signal, Popup.Param param)
        {
            var wfef = new WaitForEndOfFrame();
            // The do-while waits at least one frame before it checks isPlaying.
            do
            {
                yield return wfef;
                if (CancellableSignal.IsCanceled(signal)) yield break;
            }
            while (anim.isPlaying);

            Close();
        }

        private static IEnumerator FadeOutAudio(LinkedList<MiniAudio> audioList, float speed, bool isAutoClose, int gen)
        {
            if (gen != Generation) yield break;

            var wfef = new WaitForEndOfFrame();
            // Each pass lowers every valid track by speed and removes it from the list once it
            // reaches zero. A track is removed at once if it is null or if the mina_is_valid check
            // does not return 0. With speed 0.0334, a track at volume 1 needs 30 frames, since 30
            // × 0.0334 clamps to 0.
            while (0 < audioList.Count)
            {
                var node = audioList.First;
                while (node != null)
                {
                    var audio = node.Value;

                    if (audio != null
                        && MiniAudio.mina_is_valid(audio.Handle, audio.UniqueKey) == 0
                        )
                    {
                        var v = MiniAudio.GetVolume(audio.Handle);
                        v = Mathf.Clamp01(v - speed);
                        MiniAudio.SetVolume(audio.Handle, v);

                        if (0f < v) { node = node.Next; continue; }
                        else if (isAutoClose) audio.Close();
                    }

                    var nodeTemp = node;
                    node = node.Next;
                    audioList.Remove(nodeTemp);
                }

                yield return wfef;
                if (gen != Generation) yield break;
            }
        }

        private static IEnumerator FadeInAudio(LinkedList<MiniAudio> audioList, float speed, int gen)
        {
            if (gen != Generation) yield break;

            var wfef = new WaitForEndOfFrame();
            while (0 < audioList.Count)
            {
                var node = audioList.First;
                while (node != null)
                {
                    var audio = node.Value;

                    if (audio != null
                        && MiniAudio.mina_is_valid(audio.Handle, audio.UniqueKey) == 0
                        )
                    {
                        var v = MiniAudio.GetVolume(audio.Handle);
                        v = Mathf.Clamp01(v + speed);
                        MiniAudio.SetVolume(audio.Handle, v);

                        // A track stays in the list until its volume reaches 1, which takes 30
                        // frames from 0 at 0.0334 per frame.
                        if (1f > v) { node = node.Next; continue; }
                    }

                    var nodeTemp = node;
                    node = node.Next;
                    audioList.Remove(nodeTemp);
                }

                yield return wfef;
                if (gen != Generation) yield break;
            }
        }
    }
}
