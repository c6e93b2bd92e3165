/*
 * Each method copies the position or size vector out of the transform, changes only the named axes
 * and assigns the whole vector back. Unity hands these vectors out by value, so setting a field on
 * the returned copy would never reach the transform. The localPosition methods work on any
 * Transform; the anchored and sizeDelta ones need a RectTransform.
 */
namespace UnityEngine
{
    /// <summary>
    /// Sets one axis of a transform's position or size, keeping the others. These extensions of
    /// the studio framework are declared in the UnityEngine namespace because their callers import
    /// only UnityEngine.
    /// </summary>
    public static class TransformPositionExtension
    {
        public static void SetLocalPositionX(this Transform t, float x)
        {
            Vector3 p = t.localPosition;
            p.x = x;
            // Until this assignment, the change to p lives only in the local copy.
            t.localPosition = p;
        }

        public static void SetLocalPositionY(this Transform t, float y)
        {
            Vector3 p = t.localPosition;
            p.y = y;
            t.localPosition = p;
        }

        public static void SetLocalPositionZ(this Transform t, float z)
        {
            Vector3 p = t.localPosition;
            p.z = z;
            t.localPosition = p;
        }

        public static void SetLocalPositionXY(this Transform t, float x, float y)
        {
            Vector3 p = t.localPosition;
            p.x = x;
            p.y = y;
            t.localPosition = p;
        }

        public static void SetAnchoredPositionX(this RectTransform t, float x)
        {
            Vector2 p = t.anchoredPosition;
            p.x = x;
            t.anchoredPosition = p;
        }

        public static void SetAnchoredPositionY(this RectTransform t, float y)
        {
            Vector2 p = t.anchoredPosition;
            p.y = y;
            t.anchoredPosition = p;
        }

        public static void SetAnchoredPositionXY(this RectTransform t, float x, float y)
        {
            // No read is needed here, since both axes are replaced.
            t.anchoredPosition = new Vector2(x, y);
        }

        public static void SetSizeDeltaWidth(this RectTransform t, float width)
        {
            Vector2 s = t.sizeDelta;
            // sizeDelta equals the width only when both anchors meet; with stretched anchors it is
            // the difference from the anchors' span.
            s.x = width;
            t.sizeDelta = s;
        }

        public static void SetSizeDeltaHeight(this RectTransform t, float height)
        {
            Vector2 s = t.sizeDelta;
            s.y = height;
            t.sizeDelta = s;
        }
    }
}
