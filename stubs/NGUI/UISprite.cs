// Stand-in for NGUI's UISprite (no Unity here, nothing drawn): keeps its atlas, atlas sprite, colour and alpha and the
// changed flag; MakePixelPerfect scales the widget to the sprite's pixel size, as NGUI's widgets are sized by scale.
using UnityEngine;

public class UISprite : MonoBehaviour
{
    public UIAtlas atlas;

    /// <summary>Set when the widget must be rebuilt; the stand-in only keeps it.</summary>
    public bool isChanged = true;

    private UIAtlas.Sprite mSprite;
    private Color mColor = Color.white;

    /// <summary>The atlas sprite shown; assigning one marks the widget changed.</summary>
    public UIAtlas.Sprite sprite
    {
        get { return mSprite; }
        set
        {
            if (mSprite != value)
            {
                mSprite = value;
                isChanged = true;
            }
        }
    }

    public Color color
    {
        get { return mColor; }
        set
        {
            if (mColor != value)
            {
                mColor = value;
                isChanged = true;
            }
        }
    }

    public float alpha
    {
        get { return mColor.a; }
        set
        {
            Color c = mColor;
            c.a = value;
            color = c;
        }
    }

    /// <summary>Scales the widget to the sprite's size in pixels.</summary>
    public void MakePixelPerfect()
    {
        if (mSprite == null)
        {
            return;
        }

        Vector3 scale = transform.localScale;
        scale.x = Mathf.RoundToInt(mSprite.outer.width);
        scale.y = Mathf.RoundToInt(mSprite.outer.height);
        scale.z = 1f;
        transform.localScale = scale;
        isChanged = true;
    }
}
