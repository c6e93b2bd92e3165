using UnityEngine;

namespace Ext.Unity3D
{
    /// <summary>
    /// Lowers the render resolution for the low graphics quality.
    /// </summary>
    public static class ScreenReducer
    {
        private static int nativeWidth;
        private static int nativeHeight;

        /// <summary>
        /// quality below 0 (high) gives the screen's own resolution back; 0 or more (low) reduces
        /// it, keeping its shape, so that its shorter side is the UI's layout height.
        /// </summary>
        public static void ResetResolution(int quality)
        {
            if (nativeWidth <= 0 || nativeHeight <= 0)
            {
                nativeWidth = Screen.width;
                nativeHeight = Screen.height;
            }
            if (nativeWidth <= 0 || nativeHeight <= 0)
            {
                return;
            }

            int width = nativeWidth;
            int height = nativeHeight;
            if (0 <= quality)
            {
                float scale = Mathf.Min(1f, ScreenHelper.BaseSize.y / Mathf.Min(width, height));
                width = Mathf.RoundToInt(width * scale);
                height = Mathf.RoundToInt(height * scale);
            }
            if (Screen.width != width || Screen.height != height)
            {
                Screen.SetResolution(width, height, Screen.fullScreen);
            }
        }
    }
}
