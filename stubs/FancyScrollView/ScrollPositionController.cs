// Stand-in for the FancyScrollView SDK's ScrollPositionController (no Unity here, no dragging): keeps the data count and
// the scroll position (in data indices), moves it to an index at once or over a duration as frames run, and reports
// every new position to the OnUpdatePosition callback. isSoundOn and PlaySoundEffect play its scroll sound through
// SoundFx (the stand-in audio, which plays nothing).
using System;
using UnityEngine;

public class ScrollPositionController : MonoBehaviour
{
    /// <summary>Whether PlaySoundEffect makes a sound.</summary>
    public bool isSoundOn = true;

    /// <summary>Sound file played by PlaySoundEffect, a name under SoundFx's folder.</summary>
    [SerializeField] string soundEffect = null;

    Action<float> onUpdatePosition;
    int dataCount;
    float currentScrollPosition;

    bool autoScrolling;
    float autoScrollStart;
    float autoScrollEnd;
    float autoScrollDuration;
    float autoScrollElapsed;

    public void OnUpdatePosition(Action<float> onUpdatePosition)
    {
        this.onUpdatePosition = onUpdatePosition;
    }

    public void SetDataCount(int dataCount)
    {
        this.dataCount = dataCount;
    }

    /// <summary>
    /// Scrolls to the index (clamped to the data): at once when duration is 0 or less, otherwise over duration seconds.
    /// playSound plays the scroll sound as the move starts.
    /// </summary>
    public void ScrollTo(int index, float duration, bool playSound)
    {
        float target = Mathf.Clamp(index, 0, Mathf.Max(0, dataCount - 1));

        if (playSound)
        {
            PlaySoundEffect();
        }

        if (duration <= 0f)
        {
            autoScrolling = false;
            UpdatePosition(target);
            return;
        }

        autoScrolling = true;
        autoScrollStart = currentScrollPosition;
        autoScrollEnd = target;
        autoScrollDuration = duration;
        autoScrollElapsed = 0f;
    }

    /// <summary>Plays the scroll sound when isSoundOn.</summary>
    public void PlaySoundEffect()
    {
        if (isSoundOn && !string.IsNullOrEmpty(soundEffect))
        {
            Mina.Wrapper.SoundFx.Play(soundEffect);
        }
    }

    void Update()
    {
        if (!autoScrolling)
        {
            return;
        }

        autoScrollElapsed += Time.unscaledDeltaTime;
        float t = Mathf.Clamp01(autoScrollElapsed / autoScrollDuration);
        // Ease in and out, as the SDK's cubic ease.
        float u = (-2f * t) + 2f;
        float eased = (t < 0.5f) ? (4f * t * t * t) : (1f - ((u * u * u) / 2f));
        UpdatePosition(Mathf.Lerp(autoScrollStart, autoScrollEnd, eased));

        if (1f <= t)
        {
            autoScrolling = false;
        }
    }

    void UpdatePosition(float position)
    {
        currentScrollPosition = position;
        if (onUpdatePosition != null)
        {
            onUpdatePosition(position);
        }
    }
}
