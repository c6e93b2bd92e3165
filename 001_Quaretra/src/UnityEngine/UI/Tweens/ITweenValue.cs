/*
 * Contract a tween runner uses to apply progress, read timing, check the target and signal
 * completion.
 */
using UnityEngine;

namespace UnityEngine.UI.Tweens
{
    internal interface ITweenValue
    {
        void TweenValue(float floatPercentage);
        bool ignoreTimeScale { get; }
        float duration { get; }
        bool ValidTarget();
        void Finished();
    }
}
