// Stand-in for the Unity engine's Input, Touch, TouchPhase and KeyCode (no Unity here): no device is read. No key,
// button or touch is down unless a caller sets one through the Set* calls below (tests, the start); a key set down
// reads as GetKeyDown in the next frame only, touches given to SetTouches are seen in the next frame only.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0,
        Backspace = 8,
        Return = 13,
        Escape = 27,
        Space = 32,
        Mouse0 = 323,
        Mouse1 = 324,
        Mouse2 = 325,
    }

    public enum TouchPhase
    {
        Began = 0,
        Moved = 1,
        Stationary = 2,
        Ended = 3,
        Canceled = 4,
    }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public float deltaTime { get; set; }
        public int tapCount { get; set; }
        public TouchPhase phase { get; set; }
    }

    public static class Input
    {
        static readonly HashSet<KeyCode> s_Held = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> s_PendingDown = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> s_PendingUp = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> s_Down = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> s_Up = new HashSet<KeyCode>();
        static Touch[] s_PendingTouches = new Touch[0];
        static Touch[] s_Touches = new Touch[0];

        public static bool multiTouchEnabled { get; set; } = true;
        public static Vector3 mousePosition { get; private set; }

        public static bool GetKey(KeyCode key) { return s_Held.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return s_Down.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return s_Up.Contains(key); }

        public static bool GetMouseButton(int button) { return GetKey(KeyCode.Mouse0 + button); }
        public static bool GetMouseButtonDown(int button) { return GetKeyDown(KeyCode.Mouse0 + button); }
        public static bool GetMouseButtonUp(int button) { return GetKeyUp(KeyCode.Mouse0 + button); }

        public static int touchCount { get { return s_Touches.Length; } }
        public static Touch GetTouch(int index) { return s_Touches[index]; }
        public static Touch[] touches { get { return (Touch[])s_Touches.Clone(); } }

        // ---- stand-in hooks ----

        /// <summary>Presses (true) or releases (false) a key from the next frame on; GetKeyDown/Up see it in that frame.</summary>
        public static void SetKey(KeyCode key, bool down)
        {
            if (down)
            {
                s_PendingUp.Remove(key);
                s_PendingDown.Add(key);
            }
            else
            {
                s_PendingDown.Remove(key);
                s_PendingUp.Add(key);
            }
        }

        /// <summary>Presses or releases a mouse button (0 left, 1 right, 2 middle), like SetKey.</summary>
        public static void SetMouseButton(int button, bool down) { SetKey(KeyCode.Mouse0 + button, down); }

        public static void SetMousePosition(Vector3 position) { mousePosition = position; }

        /// <summary>The touches that the next frame reports (touchCount/GetTouch); the frame after reports none unless set again.</summary>
        public static void SetTouches(params Touch[] touches) { s_PendingTouches = touches == null ? new Touch[0] : (Touch[])touches.Clone(); }

        internal static void BeginFrame()
        {
            s_Down.Clear();
            s_Up.Clear();
            foreach (KeyCode key in s_PendingDown)
                if (s_Held.Add(key))
                    s_Down.Add(key);
            foreach (KeyCode key in s_PendingUp)
                if (s_Held.Remove(key))
                    s_Up.Add(key);
            s_PendingDown.Clear();
            s_PendingUp.Clear();
            s_Touches = s_PendingTouches;
            s_PendingTouches = new Touch[0];
        }

        internal static void Reset()
        {
            s_Held.Clear();
            s_PendingDown.Clear();
            s_PendingUp.Clear();
            s_Down.Clear();
            s_Up.Clear();
            s_PendingTouches = new Touch[0];
            s_Touches = new Touch[0];
            mousePosition = Vector3.zero;
            multiTouchEnabled = true;
        }
    }
}
