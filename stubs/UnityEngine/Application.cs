// Stand-in for the Unity engine: Application (scene loading at the end of the frame, platform facts, URLs logged).

namespace UnityEngine
{
    public enum RuntimePlatform { IPhonePlayer = 8, Android = 11 }
    public enum ApplicationInstallMode { Store }

    public static class Application
    {
        public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
        public static ApplicationInstallMode installMode { get { return ApplicationInstallMode.Store; } }
        public static int targetFrameRate = -1;
        // Scene loads happen at the end of the current frame, as in Unity.
        public static void LoadLevel(int index) { Load(index, false); }
        public static void LoadLevel(string name) { Load(name, false); }
        public static void LoadLevelAdditive(string name) { Load(name, true); }
        static void Load(object level, bool additive) { EngineCore.pendingLevel = level; EngineCore.pendingAdditive = additive; }
        public static void OpenURL(string url) { Debug.Log("OpenURL: " + url); }
        public static void Quit() { Debug.Log("Application.Quit"); }
    }
}
