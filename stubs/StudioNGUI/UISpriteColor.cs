// Stand-in for the studio's NGUI sprite colour controller (no Unity here, nothing drawn): keeps the alpha its callers set
// (Alpha, the target) and the alpha applied at once (ForceAlpha).
using UnityEngine;

public class UISpriteColor : MonoBehaviour
{
    public float Alpha = 1f;

    private float mForceAlpha = 1f;

    public float ForceAlpha
    {
        get { return mForceAlpha; }
        set { mForceAlpha = value; }
    }
}
