// Stand-in for the Unity engine: PlayerPrefs kept in a JSON file (EngineHost.PrefsPath), written on every change.
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        static Dictionary<string, JToken> data;
        static string loadedFrom;
        static Dictionary<string, JToken> D
        {
            get
            {
                // Changing EngineHost.PrefsPath throws away the values in memory and reads the new
                // file, or starts empty if that file is missing.
                if (data == null || loadedFrom != EngineHost.PrefsPath)
                {
                    loadedFrom = EngineHost.PrefsPath;
                    data = loadedFrom != null && File.Exists(loadedFrom)
                        ? JsonConvert.DeserializeObject<Dictionary<string, JToken>>(File.ReadAllText(loadedFrom)) ?? new Dictionary<string, JToken>()
                        : new Dictionary<string, JToken>();
                }
                return data;
            }
        }
        static void Set(string key, JToken v) { D[key] = v; Save(); }
        public static void Save()
        {
            // With no PrefsPath, nothing is written and values live only in memory, unlike Unity,
            // which always saves somewhere.
            if (EngineHost.PrefsPath == null) return;
            var tmp = EngineHost.PrefsPath + ".tmp";
            File.WriteAllText(tmp, JsonConvert.SerializeObject(D, Formatting.Indented));
            File.Move(tmp, EngineHost.PrefsPath, true);
        }
        public static void SetInt(string key, int v) { Set(key, new JValue(v)); }
        public static void SetFloat(string key, float v) { Set(key, new JValue(v)); }
        public static void SetString(string key, string v) { Set(key, new JValue(v ?? "")); }   // the engine stores null as ""
        public static int GetInt(string key) { return GetInt(key, 0); }
        public static int GetInt(string key, int d) { return D.TryGetValue(key, out var v) && v.Type == JTokenType.Integer ? (int)v : d; }
        public static float GetFloat(string key) { return GetFloat(key, 0f); }
        public static float GetFloat(string key, float d) { return D.TryGetValue(key, out var v) && v.Type == JTokenType.Float ? (float)v : d; }
        public static string GetString(string key) { return GetString(key, ""); }
        public static string GetString(string key, string d) { return D.TryGetValue(key, out var v) && v.Type == JTokenType.String ? (string)v : d; }
        public static void DeleteKey(string key) { if (D.Remove(key)) Save(); }
        public static void DeleteAll() { D.Clear(); Save(); }
    }
}
