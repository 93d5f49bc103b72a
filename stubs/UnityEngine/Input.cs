// Stand-in for the Unity engine, not Unity itself: mouse and touch input, set by the host for each frame.
using System;

namespace UnityEngine
{
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public int fingerId;
        public Vector2 position;
        public TouchPhase phase;
    }

    public static class Input
    {
        // Set by the host: where the mouse is, whether its button is held, and this frame's touches.
        public static Vector3 mousePosition;
        public static bool mouseHeld;
        public static Touch[] touches = Array.Empty<Touch>();
        static bool WasHeld;

        public static int touchCount => touches.Length;

        public static bool GetMouseButton(int button) => mouseHeld;
        public static bool GetMouseButtonDown(int button) => mouseHeld && !WasHeld;
        public static bool GetMouseButtonUp(int button) => !mouseHeld && WasHeld;

        internal static void EndFrame() => WasHeld = mouseHeld;
    }
}
