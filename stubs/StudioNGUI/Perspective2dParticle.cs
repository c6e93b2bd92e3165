// Stand-in for the studio's NGUI 2D particle effect (no Unity here, nothing drawn): keeps its alpha and whether it was
// started (when, and over what random range) or cleared.
using UnityEngine;

public class Perspective2dParticle : MonoBehaviour
{
    private float mForceAlpha = 1f;
    private bool isStarted;
    private float startTime;
    private float randomWidth;
    private float randomHeight;

    /// <summary>The alpha applied at once to every particle.</summary>
    public float ForceAlpha
    {
        get { return mForceAlpha; }
        set { mForceAlpha = value; }
    }

    /// <summary>Removes every particle.</summary>
    public void Clear()
    {
        isStarted = false;
    }

    /// <summary>Starts emitting at time, at random positions within width by height.</summary>
    public void StartRandom(float time, float width, float height)
    {
        startTime = time;
        randomWidth = width;
        randomHeight = height;
        isStarted = true;
    }
}
