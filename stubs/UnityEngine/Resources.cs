// Stand-in for the Unity engine: Resources.Load returns what the start registered, else a blank placeholder.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Resources
    {
        internal static readonly Dictionary<string, Object> registered = new Dictionary<string, Object>();
        static readonly Dictionary<string, Object> blanks = new Dictionary<string, Object>();
        public static Object Load(string path) { return Load(path, typeof(Object)); }
        public static Object Load(string path, Type type)
        {
            if (registered.TryGetValue(path, out var o) && o)
            {
                if (type.IsInstanceOfType(o)) return o;
                if (o is GameObject pg && pg.GetComponent(type) != null) return pg.GetComponent(type);
            }
            // A path with no registered asset gives a cached blank of the asked type in this stub,
            // unlike Unity, which returns null for a missing resource.
            var key = path + "|" + type.FullName;
            if (blanks.TryGetValue(key, out o) && o) return o;
            // A blank of the asked type; a GameObject (or component) blank is an inactive asset like a prefab.
            string name = path.Substring(path.LastIndexOf('/') + 1);
            if (type == typeof(Object) || type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
            {
                var g = new GameObject(name) { asset = true };
                o = type == typeof(Object) || type == typeof(GameObject) ? g : (Object)g.AddComponent(type);
            }
            else if (type == typeof(Texture) || type == typeof(Texture2D)) o = new Texture2D(2, 2);
            else if (type == typeof(Material)) o = new Material(Shader.Find("Standard"));
            else o = (Object)Activator.CreateInstance(type);
            o.name = name;
            return blanks[key] = o;
        }
        public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation(); }
    }
}
