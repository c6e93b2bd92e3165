// Stand-in for the studio's NGUI touch area of a button (no Unity here): a rectangle in NGUI local coordinates that
// touches are tested against; SetRect centres it on a position, keeping its size.
using UnityEngine;

public class UIButtonCode : MonoBehaviour
{
    /// <summary>The touch area in NGUI local coordinates; its size is set in the scene.</summary>
    public Rect rect;

    public void SetRect(float x, float y)
    {
        rect = new Rect(x - (rect.width * 0.5f), y - (rect.height * 0.5f), rect.width, rect.height);
    }
}
