// Stand-in for the studio's NGUI frame-animated gauge (no Unity here, nothing drawn): keeps whether it plays and from
// which frame.
using UnityEngine;

public class UIFrameAnimationGauge : MonoBehaviour
{
    private bool isPlaying;
    private int frame;

    public void Play(int frame)
    {
        this.frame = frame;
        isPlaying = true;
    }

    public void Stop()
    {
        isPlaying = false;
    }
}
