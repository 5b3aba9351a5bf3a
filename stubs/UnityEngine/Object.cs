// Stand-in for the Unity engine: Object base (name, Instantiate, Destroy, Unity-style null checks).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        static int nextId;
        internal int id = ++nextId;
        internal bool destroyed;
        string _name;
        public virtual string name { get { return _name; } set { _name = value; } }

        public override string ToString() { return name + " (" + GetType().Name + ")"; }
        public override int GetHashCode() { return id; }
        public override bool Equals(object o) { return o is Object ob ? this == ob : o == null && destroyed; }
        static bool Dead(Object o) { return (object)o == null || o.destroyed; }
        public static bool operator ==(Object a, Object b) { bool an = Dead(a), bn = Dead(b); return an || bn ? an && bn : ReferenceEquals(a, b); }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return !Dead(o); }

        internal Object RawClone() { var c = (Object)MemberwiseClone(); c.id = ++nextId; c.destroyed = false; return c; }
        // Copy of a non-GameObject asset (Material, Texture...): overridden where contents need deep copy.
        internal virtual Object CloneAsset() { return RawClone(); }

        public static Object Instantiate(Object original) { return EngineCore.Instantiate(original); }
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            var o = EngineCore.Instantiate(original);
            var t = o is GameObject g ? g.transform : (o as Component)?.transform;
            if (t != null) { t.position = position; t.rotation = rotation; }
            return o;
        }
        public static T Instantiate<T>(T original) where T : Object { return (T)Instantiate((Object)original); }

        public static void Destroy(Object obj) { Destroy(obj, 0f); }
        public static void Destroy(Object obj, float t) { if (obj) EngineCore.ScheduleDestroy(obj, t); }
        public static void DestroyImmediate(Object obj) { if (obj) EngineCore.DestroyNow(obj); }
        /// <summary>
        /// For a child object this stub keeps its whole root, whereas Unity keeps only root
        /// GameObjects and warns for any other object.
        /// </summary>
        public static void DontDestroyOnLoad(Object target)
        {
            var g = target as GameObject ?? (target as Component)?.gameObject;
            if (g != null) g.transform.root.gameObject.keepOnLoad = true;
        }
        public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
        public static Object FindObjectOfType(Type type) { return FindObjectsOfType(type).FirstOrDefault(); }
        public static T[] FindObjectsOfType<T>() where T : Object { return FindObjectsOfType(typeof(T)).Cast<T>().ToArray(); }
        public static Object[] FindObjectsOfType(Type type)
        {
            var r = new List<Object>();
            foreach (var g in EngineCore.SceneObjects())
            {
                if (!g.activeInHierarchy) continue;
                if (type.IsInstanceOfType(g)) r.Add(g);
                foreach (var c in g.components) if (type.IsInstanceOfType(c) && !c.destroyed) r.Add(c);
            }
            return r.ToArray();
        }
    }

    public class Component : Object
    {
        internal GameObject go;
        public GameObject gameObject { get { return go; } }
        public Transform transform { get { return go?.transform; } }
        public override string name { get { return go?.name; } set { if (go != null) go.name = value; } }

        public T GetComponent<T>() { return go.GetComponent<T>(); }
        public Component GetComponent(Type t) { return go.GetComponent(t); }
        public T[] GetComponents<T>() { return go.GetComponents<T>(); }
        public T[] GetComponentsInChildren<T>() { return go.GetComponentsInChildren<T>(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return go.GetComponentsInChildren<T>(includeInactive); }
        public T GetComponentInParent<T>() { return go.GetComponentInParent<T>(); }
        public void SendMessage(string m) { go.SendMessage(m); }
    }

    public class Behaviour : Component
    {
        internal bool _enabled = true;
        internal bool awoken, started, on;
        public bool enabled
        {
            get { return _enabled; }
            set
            {
                if (_enabled == value) return;
                _enabled = value;
                if (go != null && go.activeInHierarchy && awoken && !destroyed) EngineCore.Call(this, value ? "OnEnable" : "OnDisable");
            }
        }
        public bool isActiveAndEnabled { get { return _enabled && go != null && go.activeInHierarchy; } }
    }

    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute
    {
        /// <summary>
        /// Only one required type is held here, while Unity's attribute also has constructors that
        /// take two or three types.
        /// </summary>
        public Type m_Type0;
        public RequireComponent(Type t) { m_Type0 = t; }
    }

    public class UnityException : Exception { }
}
