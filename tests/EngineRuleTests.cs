/*
 * Each test builds game components on bare GameObjects and fills their serialized fields with the
 * base class's Set and Child helpers. It then advances the engine a number of frames with
 * RunFrames and checks the resulting state. The tests cover work queued on CoroutineTaskManager,
 * the dissolve cycles of the background views, a fade started from another fade's callback, and
 * play settings that must survive a simulated restart through PlayerPrefs.
 */
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using Ext.Unity3D;
using Quaretra;
using UnityEngine;
using Xunit;

namespace Tests
{
    // The engine rules the game's jobs rest on, through the game's code that uses them.
    public class EngineRuleTests : GameTest
    {
        // Fills a [SerializeField] the way a prefab would.
        static List<Texture2D> Textures(int count)
        {
            // Each texture is 4×4 and named t0, t1, … so that the textures can be told apart by
            // name.
            var list = new List<Texture2D>();
            for (int i = 0; i < count; ++i)
            {
                list.Add(new Texture2D(4, 4) { name = "t" + i });
            }
            return list;
        }

        /// <summary>
        /// Adds the current list length every frame, so after n frames the list holds 0 to n−1. It
        /// never ends on its own.
        /// </summary>
        static IEnumerator Forever(List<int> steps)
        {
            while (true)
            {
                steps.Add(steps.Count);
                yield return null;
            }
        }

        [Fact]
        public void BackgroundCycleRunsOnTheTaskRunnerAcrossFramesUntilRemoved()
        {
            var early = new List<int>();
            // With no CoroutineTaskManager object in the scene yet, AddTask gives null and the
            // enumerator is not run: the list is still empty two frames later.
            Assert.Null(CoroutineTaskManager.AddTask(Forever(early)));
            RunFrames(2);
            Assert.Empty(early);

            new GameObject("Application").AddComponent<CoroutineTaskManager>();
            var background = new GameObject("background").AddComponent<BackgroundImage>();
            var material = new Material(Shader.Find("Dissolve"));
            var dissolve = Child<DissolveComponent>(background.gameObject, "dissolve");
            Set(dissolve, "material", material);
            Set(background, "normalObj", new GameObject("normal"));
            Set(background, "cover", Child<UnityEngine.UI.Image>(background.gameObject, "cover"));
            Set(background, "dissolve", dissolve);
            Set(background, "dissolveAnim", Child<Animation>(background.gameObject, "anim"));
            List<Texture2D> textures = Textures(8);
            Set(background, "textures", textures);
            RunFrames(1); // Start hides it

            // Dissolving to index 1 for 70 frames must leave Index at 1 and put textures[1] into
            // the material's _2ndTex slot.
            background.DissolveLayout(1);
            RunFrames(70);
            Assert.Equal(1, background.Index);
            Assert.Same(textures[1], material.GetTexture("_2ndTex"));

            // After StopAnim, 200 more frames must not move Index on from 1, while the dissolve
            // component itself stays active.
            background.StopAnim();
            RunFrames(200);
            Assert.True(dissolve.isActiveAndEnabled);
            Assert.Equal(1, background.Index);
        }

        [Fact]
        public void ChangingBackgroundStopsOnceItsViewIsDestroyed()
        {
            new GameObject("Application").AddComponent<CoroutineTaskManager>();
            var view = new GameObject("changeBackground").AddComponent<ChangeBackgroundView>();
            var material = new Material(Shader.Find("Dissolve"));
            var dissolve = view.gameObject.AddComponent<DissolveComponent>();
            Set(dissolve, "material", material);
            Set(view, "dissolve", dissolve);
            Set(view, "anim", view.gameObject.AddComponent<Animation>());
            List<Texture2D> textures = Textures(3);

            // Play with index 1 on three textures must show textures[1] in _2ndTex after 70
            // frames.
            view.Play(textures, 1);
            RunFrames(70);
            Assert.Same(textures[1], material.GetTexture("_2ndTex"));

            // Once the view's object is destroyed, its cycle must not change the material again.
            // Unity's overloaded equality makes the destroyed view compare equal to null, and 130
            // frames later the texture is still textures[1].
            Object.Destroy(view.gameObject);
            RunFrames(130);
            Assert.True(view == null);
            Assert.Same(textures[1], material.GetTexture("_2ndTex"));
        }

        [Fact]
        public void AFadeStartedByAFadesCallbackRunsToItsOwnCallback()
        {
            var fade = new GameObject("Fade").AddComponent<Fade>();
            Set(fade, "fill", Child<SpriteRenderer>(fade.gameObject, "fill"));
            bool done = false;

            // The fade-in lasts 0 seconds, so it ends within this call and its callback has
            // already started the fade-out. The state check on the next line shows this.
            Fade.In(Color.black, 0f, () => Fade.Out(Color.black, 0.5f, () => done = true));
            Assert.Equal(Fade.STATE.FadeOut, Fade.State);

            RunFrames(60);
            Assert.True(done);
            Fade.Close();
            Fade.Purge();
        }

        [Fact]
        public void PlaySettingsSavedOnQuitAreReadBackAfterARestart()
        {
            // Only values written to PlayerPrefs before Quit may survive the restart below.
            // Calibration is set to 0.05 before the save and 0.15 after it, and the read-back must
            // give 0.05.
            NotificationControl.Close();
            GameControl.NoteScaleIndex = 2;
            GameControl.NoteScale = GameControl.NoteScaleConst[2];
            GameControl.Calibration = 0.05f;
            GameControl.BluetoothDelayTime = 0.12f;
            PlayerPrefs.SetFloat("setting_bluetooth_time", GameControl.BluetoothDelayTime); // BluetoothPresenter's OK
            SystemControl.Quit();
            GameControl.Calibration = 0.15f; // after the last save: lost with the process

            // A restart: the engine reads PlayerPrefs from its file again and the statics start fresh.
            EngineLoop.Reset();
            GameControl.Close();
            // Zeroing the static after Close means the 0.12 check can only pass if Open reads the
            // value back from PlayerPrefs.
            GameControl.BluetoothDelayTime = 0f;
            GameControl.Open();

            Assert.Equal(2, GameControl.NoteScaleIndex);
            Assert.Equal(GameControl.NoteScaleConst[2], GameControl.NoteScale);
            Assert.Equal(0.05f, GameControl.Calibration);
            Assert.Equal(0.12f, GameControl.BluetoothDelayTime);
        }
    }
}
