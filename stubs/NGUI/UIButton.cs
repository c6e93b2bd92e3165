// Stand-in for the studio's copy of NGUI's UIButton (no Unity here, nothing drawn): keeps whether it is enabled, and
// PressColor tints the UISprite on its object with the pressed or the default colour.
using UnityEngine;

public class UIButton : MonoBehaviour
{
    public Color defaultColor = Color.white;
    public Color pressed = new Color(0.72f, 0.72f, 0.72f, 1f);

    private bool mIsEnabled = true;
    private GameObject mGameObject;

    public bool isEnabled
    {
        get { return mIsEnabled; }
        set { mIsEnabled = value; }
    }

    public GameObject CachedGameObject
    {
        get
        {
            if (mGameObject == null)
            {
                mGameObject = gameObject;
            }
            return mGameObject;
        }
    }

    /// <summary>Shows the button pressed (true) or released (false).</summary>
    public void PressColor(bool isPressed)
    {
        UISprite sprite = GetComponent<UISprite>();
        if (sprite != null)
        {
            sprite.color = isPressed ? pressed : defaultColor;
        }
    }
}
