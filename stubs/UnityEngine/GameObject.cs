// Stand-in for the Unity engine: GameObject (components, activation, messages, Find).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool active = true, asset, keepOnLoad;
        Transform _transform;
        public string tag = "Untagged";
        public int layer;

        public GameObject(string name) : this(name, Type.EmptyTypes) { }
        public GameObject(string name, params Type[] types)
        {
            this.name = name;
            _transform = new Transform();
            Attach(_transform);
            EngineCore.all.Add(this);
            foreach (var t in types) AddComponent(t);
        }
        internal GameObject(string name, bool bare) { this.name = name; }   // for cloning

        internal void Attach(Component c)
        {
            c.go = this;
            components.Add(c);
            if (c is Transform t && _transform == null) _transform = t;
        }

        public Transform transform { get { return _transform; } }
        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return active; } }
        public bool activeInHierarchy
        {
            get
            {
                if (destroyed) return false;
                for (var t = _transform; t != null; t = t.parent)
                {
                    var g = t.gameObject;
                    if (!g.active) return false;
                    if (t.parent == null && g.asset) return false;
                }
                return true;
            }
        }
        internal bool IsAsset { get { return transform.root.gameObject.asset; } }

        public void SetActive(bool value)
        {
            if (active == value) return;
            bool was = activeInHierarchy;
            active = value;
            bool now = activeInHierarchy;
            if (was != now) EngineCore.ActivationChanged(this, now);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type type)
        {
            foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (GetComponent(rc.m_Type0) == null && !rc.m_Type0.IsAbstract) AddComponent(rc.m_Type0);
            var c = (Component)Activator.CreateInstance(type, true);
            Attach(c);
            if (c is Behaviour b && activeInHierarchy && !EngineCore.deferAwake) EngineCore.Wake(b);
            return c;
        }

        static bool Live(Component c) { return !c.destroyed; }
        public T GetComponent<T>() { foreach (var c in components) if (c is T t && Live(c)) return t; return default(T); }
        public Component GetComponent(Type type) { foreach (var c in components) if (type.IsInstanceOfType(c) && Live(c)) return c; return null; }
        public T[] GetComponents<T>() { return components.Where(Live).OfType<T>().ToArray(); }

        IEnumerable<GameObject> Tree(bool inactive)
        {
            if (!inactive && !activeInHierarchy) yield break;
            yield return this;
            foreach (var ch in transform.children.ToArray())
                foreach (var g in ch.gameObject.Tree(inactive)) yield return g;
        }
        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return Tree(includeInactive || IsAsset).SelectMany(g => g.GetComponents<T>()).ToArray(); }
        /// <summary>
        /// This walks every ancestor, active or not; Unity's GetComponentInParent without
        /// includeInactive returns only components on active GameObjects, so on an inactive branch
        /// this stub can return a component that Unity would not.
        /// </summary>
        public T GetComponentInParent<T>()
        {
            for (var t = transform; t != null; t = t.parent) { var c = t.gameObject.GetComponent<T>(); if (c != null) return c; }
            return default(T);
        }

        public void SendMessage(string m) { SendMessage(m, null, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string m, SendMessageOptions o) { SendMessage(m, null, o); }
        public void SendMessage(string m, object v, SendMessageOptions o)
        {
            bool any = false;
            if (activeInHierarchy)   // like Unity, inactive objects get no messages
                foreach (var c in components.ToArray())
                    if (c is MonoBehaviour b && !b.destroyed) any |= EngineCore.Send(b, m, v);
            if (!any && o == SendMessageOptions.RequireReceiver) Debug.LogError("SendMessage " + m + " has no receiver on " + name);
        }

        public static GameObject Find(string name)
        {
            var parts = name.TrimStart('/').Split(new[] { '/' }, 2);
            foreach (var g in EngineCore.SceneObjects())
            {
                if (g.name != parts[0] || !g.activeInHierarchy) continue;
                if (name.StartsWith("/") && g.transform.parent != null) continue;
                if (parts.Length == 1) return g;
                var t = g.transform.Find(parts[1]);
                if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
            }
            return null;
        }
    }
}
