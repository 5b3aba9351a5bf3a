// Stand-in for the Unity engine: Input reports the touch that the start holds (EngineHost.Press/Release); keys are never down.
using System;

namespace UnityEngine
{
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
    public struct Touch
    {
        public Vector2 position;
        public TouchPhase phase;
    }
    public enum KeyCode { None = 0, R = 114 }

    public static class Input
    {
        internal static GameObject held, lifted;
        internal static int pressFrame = -1, releaseFrame = -1;
        // What the finger is on: while held, and on the frame it lifts (a tap released before any frame
        // ran is still down for one frame).
        internal static GameObject Touched
        {
            get { return held ?? (lifted != null && EngineCore.frameCount >= pressFrame && EngineCore.frameCount <= releaseFrame ? lifted : null); }
        }
        static bool Down { get { return held != null || Touched != null && EngineCore.frameCount < releaseFrame; } }
        static bool Up { get { return releaseFrame == EngineCore.frameCount; } }
        // A touch is always reported at the centre of the screen.
        public static Vector3 mousePosition { get { return new Vector3(Screen.width / 2f, Screen.height / 2f, 0); } }
        public static bool GetMouseButton(int b) { return b == 0 && Down; }
        public static bool GetMouseButtonDown(int b) { return b == 0 && Down && pressFrame == EngineCore.frameCount; }
        public static bool GetMouseButtonUp(int b) { return b == 0 && Up; }
        public static int touchCount { get { return Down || Up ? 1 : 0; } }
        public static Touch GetTouch(int i)
        {
            if (i != 0 || touchCount == 0) throw new ArgumentException("Index out of bounds.");
            var ph = !Down ? TouchPhase.Ended : pressFrame == EngineCore.frameCount ? TouchPhase.Began : TouchPhase.Stationary;
            return new Touch { position = mousePosition, phase = ph };
        }
        public static bool GetKey(KeyCode k) { return false; }
    }
}
