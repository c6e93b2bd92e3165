// Stand-in for NGUI's UITexture (no Unity here, nothing drawn): a widget showing a whole texture; keeps the texture and
// the changed flag.
using UnityEngine;

public class UITexture : MonoBehaviour
{
    /// <summary>Set when the widget must be rebuilt; the stand-in only keeps it.</summary>
    public bool isChanged = true;

    private Texture mTexture;

    /// <summary>The texture shown; assigning another one marks the widget changed.</summary>
    public Texture mainTexture
    {
        get { return mTexture; }
        set
        {
            if (mTexture != value)
            {
                mTexture = value;
                isChanged = true;
            }
        }
    }
}
