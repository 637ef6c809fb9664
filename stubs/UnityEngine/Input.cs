// Stand-in for the Unity engine (not the real engine): Input with host-side setters, Touch, TouchPhase, KeyCode.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        static Touch[] touchList = new Touch[0];
        static readonly bool[] mouseHeld = new bool[3], mouseDown = new bool[3];

        public static Vector3 mousePosition { get; set; }

        public static int touchCount { get { return touchList.Length; } }
        public static Touch[] touches { get { return (Touch[])touchList.Clone(); } }

        public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key); }

        public static bool GetMouseButton(int button) { return mouseHeld[button]; }
        public static bool GetMouseButtonDown(int button) { return mouseDown[button]; }

        // host: the key is down (and held) during the next frame only
        public static void PressKey(KeyCode key) { keysDown.Add(key); }
        // host: these touches are seen during the next frame only
        public static void SetTouches(params Touch[] t) { touchList = t ?? new Touch[0]; }
        // host: held until set false; ButtonDown only in the first frame after the change
        public static void SetMouseButton(int button, bool down)
        {
            if (down && !mouseHeld[button]) mouseDown[button] = true;
            mouseHeld[button] = down;
        }

        internal static void EndFrame()
        {
            keysDown.Clear();
            touchList = new Touch[0];
            for (int i = 0; i < 3; i++) mouseDown[i] = false;
        }

        internal static void Reset()
        {
            EndFrame();
            for (int i = 0; i < 3; i++) mouseHeld[i] = false;
            mousePosition = Vector3.zero;
        }
    }

    public struct Touch
    {
        public TouchPhase phase { get; set; }
        public Vector2 position { get; set; }
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public enum KeyCode
    {
        A = 97, D = 100, I = 105, S = 115, W = 119
    }
}
