// Stand-in for the Unity engine: simulated Time, Random and Debug (logs go to standard error).
using System;

namespace UnityEngine
{
    public static class Time
    {
        public static float time { get { return (float)EngineCore.time; } }
        public static float deltaTime { get { return EngineCore.deltaTime; } }
        public static float realtimeSinceStartup { get { return (float)EngineCore.unscaledTime; } }
        public static float timeScale { get { return EngineCore.timeScale; } set { EngineCore.timeScale = Math.Max(0, value); } }
        public static int frameCount { get { return EngineCore.frameCount; } }
    }

    public static class Random
    {
        static readonly System.Random rng = new System.Random();   // seeded afresh at each start, as the engine does
        public static int Range(int min, int max) { return max <= min ? min : rng.Next(min, max); }
        // inclusive of max: draw over 2^24+1 steps so both ends can come up
        public static float Range(float min, float max) { return min + rng.Next(0x1000001) / (float)0x1000000 * (max - min); }
    }

    public static class Debug
    {
        static void W(string kind, object m) { Console.Error.WriteLine(kind + (m == null ? "Null" : m.ToString())); }
        public static void Log(object m) { W("", m); }
        public static void LogWarning(object m) { W("Warning: ", m); }
        public static void LogError(object m) { W("Error: ", m); }
        public static void LogException(Exception e) { W("Exception: ", e); }
    }
}
