// Stand-in for the studio's NGUI coordinate helper (no Unity here): after Setup with the layout size, converts screen
// touch positions (pixels, origin bottom left) to NGUI local positions (origin at the centre, in layout units, the
// layout fitted inside the screen).
using UnityEngine;

public static class NGUIPosition
{
    private static float width = 1136f;
    private static float height = 640f;

    public static void Setup(float width, float height)
    {
        NGUIPosition.width = width;
        NGUIPosition.height = height;
    }

    public static Vector2 TouchPosToNGUILocalPos(Vector2 touchPos)
    {
        float scale = Mathf.Max(width / Screen.width, height / Screen.height);
        return new Vector2((touchPos.x - (Screen.width * 0.5f)) * scale, (touchPos.y - (Screen.height * 0.5f)) * scale);
    }
}
