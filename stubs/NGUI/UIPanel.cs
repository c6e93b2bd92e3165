// Stand-in for NGUI's UIPanel (no Unity here, nothing drawn): ResetRoot looks up again the UIRoot above the panel, as
// after the panel is moved under another root.
using UnityEngine;

public class UIPanel : MonoBehaviour
{
    /// <summary>The UIRoot the panel is under, as found by the last ResetRoot.</summary>
    private UIRoot mRoot;

    public void ResetRoot()
    {
        mRoot = GetComponentInParent<UIRoot>();
    }
}
