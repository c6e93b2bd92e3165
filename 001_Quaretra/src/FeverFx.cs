/*
 * Drives the fever visuals: colored backgrounds, particles, a gauge, a dark background and a text
 * sprite on a shared renderer. Init clears the alphas, resolves TextSprite from the fever text's
 * atlas and sets the starting gauge value, so it has to run before SetFocus assigns that sprite.
 * SetFocus starts a fade-in, and Up or Hide start a fade-out, each only when the focus flag
 * actually changes. Starting a fade records a start time, start alpha and length, which Fade reads
 * every frame to interpolate. A nonzero FadeTimeStart marks a running fade, and Fade clears it
 * when the fade completes.
 */
using UnityEngine;
using com.quaretra.project.ngui;
using System;
using Ext.Collection.AntiGC;
using Ext.Unity3D;

namespace Quaretra
{

    // 피버 연출관련 클래스 퍼옴
    [Serializable]
    public class FeverFx
    {
        public Color PressBeamColor;
        public float BgAlpha;

        public UIFrameAnimationGauge Gauge;
        public UIGaugeNormalizedAction GaugeAction;
        public UICache ColorBgs;
        public UISpriteColor ColorBgsColor;
        public Perspective2dParticle Particle;
        public string TextSpriteName;
        public float TextAnimSpeed;
        public GameObject TopRaveBonusText;
        public int NoteIndex;
        public int LongStartIndex;
        public int LongNoteIndex;
        public int LongLineIndex;


        /// <summary>
        /// Fade state shared by SetFadeIn, SetFadeOut and Fade: the start alpha, how far alpha
        /// moves, the start time and the duration.
        /// </summary>
        private float FadeAlphaStart = 0.0f;
        private float FadeAlphaLength = 0.0f;
        private float FadeTimeStart = 0.0f;
        private float FadeTimeLength = 0.0f;
        private bool IsFadeOut = false;

        /// <summary>
        /// The dark background alpha is interpolated between these two values, but only during a
        /// fade-in.
        /// </summary>
        private float FadeDarkBgAlphaStart = 0.0f;
        private float FadeDarkBgAlphaEnd = 0.0f;

        public bool IsFocused { get; private set; }
        public UIAtlas.Sprite TextSprite { get; private set; }

        public void Init(IngameRenderer renderer, float firstGaugeValue)
        {
            IsFocused = false;

            FadeTimeStart = FadeTimeLength = 0.0f;
            // Rebuild and zero the backgrounds so the first fade-in starts from fully transparent.
            if (ColorBgs.gameObject)
            {
                ColorBgs.Rebuild(false);
                ColorBgsColor.Alpha = ColorBgsColor.ForceAlpha = 0.0f;
            }
            if (Particle)
            {
                Particle.ForceAlpha = 0.0f;
            }
            if (renderer.FeverText)
            {
                if (renderer.FeverText.sprite &&
                    !string.IsNullOrEmpty(TextSpriteName))
                {
                    TextSprite = renderer.FeverText.sprite.atlas.GetSprite(TextSpriteName);
                }
            }
            IngameRenderer.SetGauge(Gauge, GaugeAction, firstGaugeValue, true);
        }

        /// <summary>
        /// 피버우틱 연출 진행중인가?
        /// </summary>
        public bool IsFade
        {
            // Fade zeroes FadeTimeStart once t reaches 1, so this turns false as soon as a fade
            // completes.
            get { return (0.0f != FadeTimeStart); }
        }

        public void SetFocus(IngameRenderer renderer, float fadeTime)
        {
            if (false == IsFocused)
            {
                IsFocused = true;
                SetFadeIn(fadeTime, renderer);

                if (this.TopRaveBonusText)
                {
                    this.TopRaveBonusText.SetActive(true);
                }
            }

            // While a fade-in runs, Fade lerps the dark background alpha, so it is set directly
            // only when no fade is active.
            if (false == IsFade)
            {
                renderer.FeverBg.sprite.alpha = BgAlpha;
            }

            renderer.FeverText.sprite.sprite = TextSprite;
            renderer.FeverText.sprite.isChanged = true; // atlas sprite 할당만으로는 dirty 가 안되는 버그가 있음

            Gauge.Play(0);

            // Restarts the looping text animation from its midpoint at this fever level's speed.
            renderer.TopRaveTextLoopAnimState.normalizedTime = 0.5f;
            renderer.TopRaveTextLoopAnimState.speed = this.TextAnimSpeed;
        }

        public void Up(float fadeTime)
        {
            if (IsFocused)
            {
                IsFocused = false;
                SetFadeOut(fadeTime);

                if (this.TopRaveBonusText)
                {
                    this.TopRaveBonusText.SetActive(false);
                }
            }
            // Up leaves the gauge full, while Hide below empties it and stops its animation.
            IngameRenderer.SetGauge(Gauge, GaugeAction, 1.0f, true);
        }

        public void Hide(float fadeTime)
        {
            if (IsFocused)
            {
                IsFocused = false;
                SetFadeOut(fadeTime);

                if (this.TopRaveBonusText)
                {
                    this.TopRaveBonusText.SetActive(false);
                }
            }
            IngameRenderer.SetGauge(Gauge, GaugeAction, 0.0f, true);
            Gauge.Stop();
        }

        private void SetFadeIn(float fadeTime, IngameRenderer renderer)
        {
            if (this.ColorBgs.gameObject)
            {
                this.ColorBgs.gameObject.SetActive(true);
                if (IngameView.EnableRaveParticle &&
                    this.Particle != null)
                {
                    this.Particle.Clear();
                    this.Particle.StartRandom(Time.time, 100.0f, 100.0f);
                }

                if (0.0f < fadeTime)
                {
                    float startAlpha = ColorBgsColor.ForceAlpha;
                    // Duration is scaled by the remaining distance so the fade keeps one speed:
                    // start alpha 0.4 with fadeTime 1.0 gives a length of 0.6 and a 0.6 s fade. At
                    // alpha 1 or above no fade starts.
                    if (1.0f > startAlpha)
                    {
                        FadeAlphaStart = startAlpha;
                        FadeAlphaLength = (1.0f - startAlpha);

                        fadeTime *= FadeAlphaLength;
                        FadeTimeStart = Time.time;
                        FadeTimeLength = fadeTime;

                        FadeDarkBgAlphaStart = renderer.FeverBg.sprite.alpha;
                        FadeDarkBgAlphaEnd = BgAlpha;

                        IsFadeOut = false;
                    }
                }
                else
                {
                    // No fade requested: stop any running fade and show the backgrounds at once.
                    FadeTimeStart = FadeTimeLength = 0.0f;
                    ColorBgsColor.ForceAlpha = 1.0f;
                    if (IngameView.EnableRaveParticle &&
                        this.Particle != null)
                    {
                        this.Particle.ForceAlpha = 1.0f;
                    }
                }
            }
        }

        private void SetFadeOut(float fadeTime)
        {
            if (this.ColorBgs.gameObject)
            {
                if (0.0f < fadeTime)
                {
                    float startAlpha = ColorBgsColor.ForceAlpha;
                    // Fade-out time scales with the current alpha: alpha 0.5 and fadeTime 0.8 give
                    // a 0.4 s fade. A background that is already invisible is turned off at once.
                    if (0.0f < startAlpha)
                    {
                        FadeAlphaStart = startAlpha;
                        FadeAlphaLength = startAlpha;

                        fadeTime *= FadeAlphaLength;
                        FadeTimeStart = Time.time;
                        FadeTimeLength = fadeTime;

                        IsFadeOut = true;
                    }
                    else
                    {
                        // fade 할 필요가 없으면 바로 off
                        ColorBgs.gameObject.SetActive(false);
                    }
                }
                else
                {
                    // fade 할 필요가 없으면 바로 off
                    ColorBgs.gameObject.SetActive(false);
                }
            }
        }

        /// <summary>
        /// Per-frame step for a running fade. It divides by FadeTimeLength, so it is meant to be
        /// called only while IsFade is true. In the fade-in example, 0.3 s after the start t is 0.5
        /// and alpha is 0.4 + 0.5 * 0.6 = 0.7.
        /// </summary>
        public void Fade(IngameRenderer renderer)
        {
            float deltaTime = (Time.time - FadeTimeStart);
            float t = (deltaTime / FadeTimeLength);
            // Clamp at the end and clear the timer, which also ends IsFade.
            if (1.0f <= t)
            {
                t = 1.0f;

                FadeTimeStart = FadeTimeLength = 0.0f;
            }

            float deltaAlpha = (t * FadeAlphaLength);
            float fadeAlpha = ((IsFadeOut) ? (FadeAlphaStart - deltaAlpha) : (FadeAlphaStart + deltaAlpha));
            ColorBgsColor.ForceAlpha = fadeAlpha;
            if (IngameView.EnableRaveParticle &&
                this.Particle != null)
            {
                Particle.ForceAlpha = fadeAlpha;
            }

            if (IsFadeOut)
            {
                // The background object is deactivated only on the frame the fade-out completes,
                // because t is set to exactly 1 there.
                if (1.0f == t)
                {
                    ColorBgs.gameObject.SetActive(false);
                }
            }
            else
            {
                // Only a fade-in moves the dark background alpha, from its value at fade start
                // toward BgAlpha.
                renderer.FeverBg.sprite.alpha = Mathf.Lerp(FadeDarkBgAlphaStart, FadeDarkBgAlphaEnd, t);
            }
        }
    }

}
