// Stand-in for the Unity engine: Input reports the touch that the start holds (EngineHost.Press/Release); keys are never down.
using System;

namespace UnityEngine
{
    public enum TouchPhase { Began, Stationary, Ended }
    public struct Touch
    {
        public Vector2 position;
        public TouchPhase phase;
    }
    public enum KeyCode { R = 114 }

    public static class Input
    {
        // The touch being held (down from pressFrame) and the one last lifted (down from liftedPress, up on
        // releaseFrame). A tap released before any frame ran is still down for one frame, and a new press
        // comes down only after the last lift has been reported.
        internal static GameObject held, lifted;
        internal static int pressFrame = -1, liftedPress = -1, releaseFrame = -1;
        static int Frame { get { return EngineCore.frameCount; } }
        static bool HeldDown { get { return held != null && Frame >= pressFrame; } }
        static bool LiftedDown { get { return lifted != null && Frame >= liftedPress && Frame < releaseFrame; } }
        // What the finger is on: while down, and on the frame it lifts.
        internal static GameObject Touched
        {
            get { return HeldDown ? held : lifted != null && Frame >= liftedPress && Frame <= releaseFrame ? lifted : null; }
        }
        static bool Down { get { return HeldDown || LiftedDown; } }
        static bool Up { get { return releaseFrame == Frame; } }
        static bool Began { get { return HeldDown && pressFrame == Frame || LiftedDown && liftedPress == Frame; } }
        // A touch is always reported at the centre of the screen.
        public static Vector3 mousePosition { get { return new Vector3(Screen.width / 2f, Screen.height / 2f, 0); } }
        public static bool GetMouseButton(int b) { return b == 0 && Down; }
        public static bool GetMouseButtonDown(int b) { return b == 0 && Began; }
        public static bool GetMouseButtonUp(int b) { return b == 0 && Up; }
        public static int touchCount { get { return Down || Up ? 1 : 0; } }
        public static Touch GetTouch(int i)
        {
            if (i != 0 || touchCount == 0) throw new ArgumentException("Index out of bounds.");
            var ph = !Down ? TouchPhase.Ended : Began ? TouchPhase.Began : TouchPhase.Stationary;
            return new Touch { position = mousePosition, phase = ph };
        }
        public static bool GetKey(KeyCode k) { return false; }
    }
}
