// Not part of Unity: the calls the start (host/) makes to drive this engine stand-in.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class EngineHost
    {
        // Registers how to build scene `index` called `name`. The builder runs with Awake/OnEnable held back;
        // they run for every active scene object once it returns (fill references inside the builder).
        public static void RegisterScene(int index, string name, Action build) { EngineCore.scenes[index] = new KeyValuePair<string, Action>(name, build); }
        // Used when LoadLevelAdditive gets a name with no registered scene (called with that name, awakes held back too).
        public static Action<string> AdditiveFallback { get { return EngineCore.additiveFallback; } set { EngineCore.additiveFallback = value; } }
        // Loads scene 0, as Unity does at launch. Objects built before this call stay asleep until it runs.
        public static void StartGame() { EngineCore.LoadNow(0, false); }
        // Seconds of simulated time per Frame() (default 0.02 s: one fixed step per frame).
        public static float FrameStep { get { return EngineCore.frameStep; } set { EngineCore.frameStep = value; } }
        // Runs one frame: Starts, fixed steps due (FixedUpdate, Rigidbody, WaitForFixedUpdate), Update, coroutines,
        // Invokes, LateUpdate, end-of-frame coroutines, deferred destroys, then a pending scene load.
        public static void Frame() { EngineCore.Frame(); }
        // Makes `asset` what Resources.Load(path) returns (a GameObject asset is never run nor found; Instantiate copies it).
        public static void RegisterResource(string path, Object asset)
        {
            if (asset is GameObject g) MakeAsset(g);
            Resources.registered[path] = asset;
        }
        // Takes a built GameObject (and its children) out of the scene so it becomes a prefab asset.
        public static void MakeAsset(GameObject g)
        {
            bool was = g.activeInHierarchy;
            g.asset = true;
            if (g.transform.parent != null) g.transform.parent = null;   // SetParent reports the change
            else if (was) EngineCore.ActivationChanged(g, false);
        }
        // File that PlayerPrefs loads from and writes to on every change (null: kept in memory only).
        public static string PrefsPath;
        // Holds a touch on `target` (Input and Physics.Raycast report it) until Release().
        public static void Press(GameObject target)
        {
            Release();
            Input.held = target;
            Input.pressFrame = Math.Max(EngineCore.frameCount + 1, Input.releaseFrame + 1);
        }
        // Lifts the held touch; GetMouseButtonUp is true on the next frame (after the press's first frame).
        public static void Release()
        {
            if (Input.held == null) return;
            Input.lifted = Input.held;
            Input.liftedPress = Input.pressFrame;
            Input.held = null;
            Input.releaseFrame = Math.Max(EngineCore.frameCount + 1, Input.pressFrame + 1);
        }
        // Number of WWW requests still running in the background.
        public static int PendingRequests { get { return WWW.inFlight; } }
        // Live GameObjects of the scene (active or not; assets excluded).
        public static IEnumerable<GameObject> AllSceneObjects() { return EngineCore.SceneObjects(); }
    }
}
