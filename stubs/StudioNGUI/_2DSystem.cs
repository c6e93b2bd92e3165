// Stand-in for the studio's 2D render system (no Unity here, nothing drawn): the shared 2D camera that scene canvases
// render through (made on first use, kept across scenes) and the render size set by Resize (0 means the screen's).
using UnityEngine;

public static class _2DSystem
{
    private static Camera camera;
    private static int width;
    private static int height;

    public static Camera Camera
    {
        get
        {
            if (!camera)
            {
                GameObject go = new GameObject("_2DSystem");
                Object.DontDestroyOnLoad(go);
                camera = go.AddComponent<Camera>();
            }
            return camera;
        }
    }

    public static void Resize(int width, int height)
    {
        _2DSystem.width = (0 < width) ? width : Screen.width;
        _2DSystem.height = (0 < height) ? height : Screen.height;
    }
}
