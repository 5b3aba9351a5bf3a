// Stand-in for the Unity engine: Application (scene loading at the end of the frame, platform facts, URLs logged).
using System;
using System.IO;

namespace UnityEngine
{
    public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13 }
    public enum ApplicationInstallMode { Unknown, Store, DeveloperBuild, Adhoc, Enterprise, Editor }

    public static class Application
    {
        public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
        public static bool isEditor { get { return false; } }
        public static ApplicationInstallMode installMode { get { return ApplicationInstallMode.Store; } }
        public static string version { get { return "1.0"; } }
        public static int targetFrameRate = -1;
        public static string persistentDataPath
        {
            get { var d = Path.Combine(Path.GetTempPath(), "unity-standin-" + Environment.ProcessId); Directory.CreateDirectory(d); return d; }
        }
        public static int loadedLevel { get { return EngineCore.loadedLevel; } }
        public static string loadedLevelName { get { return EngineCore.loadedLevelName; } }
        // Scene loads happen at the end of the current frame, as in Unity.
        public static void LoadLevel(int index) { Load(index, false); }
        public static void LoadLevel(string name) { Load(name, false); }
        public static void LoadLevelAdditive(int index) { Load(index, true); }
        public static void LoadLevelAdditive(string name) { Load(name, true); }
        static void Load(object level, bool additive) { EngineCore.pendingLevel = level; EngineCore.pendingAdditive = additive; }
        public static void OpenURL(string url) { Debug.Log("OpenURL: " + url); }
        public static void Quit() { Debug.Log("Application.Quit"); }
    }
}
