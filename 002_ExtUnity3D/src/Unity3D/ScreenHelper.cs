using UnityEngine;

namespace Ext.Unity3D
{
    /// <summary>
    /// Screen shape against the UI layout, which is made for BaseSize (1136 x 640, landscape).
    /// The UI keeps all of BaseSize visible and extends along the longer side of the screen.
    /// </summary>
    public static class ScreenHelper
    {
        /// <summary>
        /// Screen shapes by width / height, narrowest first (the Bezel reads index > 4 as wider
        /// than 16:9).
        /// </summary>
        public enum ScreenType
        {
            Ratio4v3,
            Ratio3v2,
            Ratio16v10,
            Ratio5v3,
            Ratio16v9,
            Ratio18v9,
            Ratio19v9,
            Ratio19_5v9,
            Ratio21v9,
        }

        public const float RATIO_16V10 = 16f / 10f;
        public const float RATIO_16V9 = 16f / 9f;

        private static readonly float[] Ratios = { 4f / 3f, 3f / 2f, RATIO_16V10, 5f / 3f, RATIO_16V9, 18f / 9f, 19f / 9f, 19.5f / 9f, 21f / 9f };

        /// <summary>
        /// The layout size of the UI.
        /// </summary>
        public static readonly Vector2 BaseSize = new Vector2(1136f, 640f);

        /// <summary>
        /// The largest UI size any supported shape gives: BaseSize extended to 21:9 in width and to
        /// 4:3 in height.
        /// </summary>
        public static readonly Vector2 MaxSize = new Vector2(640f * 21f / 9f, 1136f * 3f / 4f);

        /// <summary>
        /// width / height of a size; 0 for no height.
        /// </summary>
        public static float GetAspectRatio(Vector2 size)
        {
            return size.y != 0f ? size.x / size.y : 0f;
        }

        /// <summary>
        /// The screen shape closest to the current screen.
        /// </summary>
        public static ScreenType GetScreenRatio()
        {
            float ratio = GetAspectRatio(GetCurrentScreenSize());
            int best = 0;
            for (int i = 1; i < Ratios.Length; ++i)
            {
                if (Mathf.Abs(Ratios[i] - ratio) < Mathf.Abs(Ratios[best] - ratio))
                {
                    best = i;
                }
            }
            return (ScreenType)best;
        }

        /// <summary>
        /// The screen size in pixels.
        /// </summary>
        public static Vector2 GetCurrentScreenSize()
        {
            return new Vector2(Screen.width, Screen.height);
        }

        /// <summary>
        /// size extended to the screen's shape: the longer side of the screen gets the extra room,
        /// the other side keeps size. Without a screen size, size itself.
        /// </summary>
        public static void ConvertExtendSize(Vector2 size, ref Vector2 extendSize)
        {
            float screenRatio = GetAspectRatio(GetCurrentScreenSize());
            float sizeRatio = GetAspectRatio(size);
            if (screenRatio <= 0f || sizeRatio <= 0f)
            {
                extendSize = size;
            }
            else if (sizeRatio < screenRatio)
            {
                extendSize = new Vector2(size.y * screenRatio, size.y);
            }
            else
            {
                extendSize = new Vector2(size.x, size.x / screenRatio);
            }
        }

        /// <summary>
        /// The size of the whole screen in UI units (its corners are at plus and minus half of it);
        /// zero while the screen has no size.
        /// </summary>
        public static Vector2 GetScreenPosition()
        {
            if (!IsEnableResolution())
            {
                return Vector2.zero;
            }
            Vector2 size = Vector2.zero;
            ConvertExtendSize(BaseSize, ref size);
            return size;
        }

        /// <summary>
        /// True once the screen reports a size.
        /// </summary>
        public static bool IsEnableResolution()
        {
            return 0 < Screen.width && 0 < Screen.height;
        }
    }
}
