// Stand-in for the Unity engine: the internal runtime (object registry, lifecycle, frame loop, scenes).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    internal static class EngineCore
    {
        internal static readonly List<GameObject> all = new List<GameObject>();
        internal static bool deferAwake = true;     // true until StartGame and while a scene builds
        internal static double time, fixedTime, unscaledTime;
        internal static float deltaTime, timeScale = 1f, fixedDeltaTime = 0.02f, frameStep = 0.02f;
        internal static int frameCount;

        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal class Inv { public MonoBehaviour owner; public string name; public double at; }
        internal static readonly List<Inv> invokes = new List<Inv>();
        static readonly List<Object> pendingDestroy = new List<Object>();
        static readonly List<KeyValuePair<double, Object>> delayedDestroy = new List<KeyValuePair<double, Object>>();
        internal static readonly Dictionary<int, KeyValuePair<string, Action>> scenes = new Dictionary<int, KeyValuePair<string, Action>>();
        internal static Action<string> additiveFallback;
        internal static object pendingLevel; internal static bool pendingAdditive;

        internal static IEnumerable<GameObject> SceneObjects() { return all.ToArray().Where(g => !g.destroyed && !g.IsAsset); }

        // ---- messages ----
        static readonly Dictionary<Type, Dictionary<string, MethodInfo[]>> cache = new Dictionary<Type, Dictionary<string, MethodInfo[]>>();
        static MethodInfo[] Methods(Type t, string name)
        {
            if (!cache.TryGetValue(t, out var d)) cache[t] = d = new Dictionary<string, MethodInfo[]>();
            if (d.TryGetValue(name, out var m)) return m;
            var list = new List<MethodInfo>();
            for (var b = t; b != null && b != typeof(MonoBehaviour); b = b.BaseType)
                foreach (var mi in b.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (mi.Name == name && !mi.IsGenericMethodDefinition && mi.GetParameters().Length <= 1 && !list.Any(x => x.GetBaseDefinition() == mi.GetBaseDefinition())) list.Add(mi);
            return d[name] = list.ToArray();
        }
        internal static bool Has(Behaviour b, string name) { return Methods(b.GetType(), name).Length > 0; }
        // Calls method `name` with an optional argument; returns its result (found = false if none).
        internal static object Invoke(Behaviour b, string name, object arg, bool withArg, out bool found)
        {
            var ms = Methods(b.GetType(), name);
            found = ms.Length > 0;
            if (!found) return null;
            var m = ms.FirstOrDefault(x => x.GetParameters().Length == (withArg && arg != null ? 1 : 0) ) ?? ms[0];
            var ps = m.GetParameters();
            try { return m.Invoke(b, ps.Length == 0 ? null : new[] { arg ?? (ps[0].ParameterType.IsValueType ? Activator.CreateInstance(ps[0].ParameterType) : null) }); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); return null; }
        }
        internal static object Invoke(Behaviour b, string name, object arg, bool withArg) { return Invoke(b, name, arg, withArg, out _); }
        internal static void Call(Behaviour b, string name)
        {
            if (name == "OnEnable") { if (b.on) return; b.on = true; }
            if (name == "OnDisable") { if (!b.on) return; b.on = false; }
            var r = Invoke(b, name, null, false, out _);
            if (r is IEnumerator e && b is MonoBehaviour mb) StartCoroutine(mb, e);
        }
        internal static bool Send(MonoBehaviour b, string name, object arg)
        {
            var r = Invoke(b, name, arg, true, out bool found);
            if (r is IEnumerator e) StartCoroutine(b, e);
            return found;
        }

        // ---- lifecycle ----
        internal static void Wake(Behaviour b)
        {
            if (!b.awoken) { b.awoken = true; Call(b, "Awake"); }
            if (b.enabled && !b.destroyed && b.gameObject.activeInHierarchy) Call(b, "OnEnable");
        }
        static IEnumerable<GameObject> ActiveTree(GameObject g)
        {
            yield return g;
            foreach (var c in g.transform.children.ToArray())
                if (c.gameObject.active) foreach (var x in ActiveTree(c.gameObject)) yield return x;
        }
        internal static void ActivationChanged(GameObject g, bool now)
        {
            if (now && deferAwake) return;
            foreach (var o in ActiveTree(g).ToArray())
                foreach (var c in o.components.ToArray())
                {
                    if (o.activeInHierarchy != now) break;   // changed again by an earlier Awake/OnEnable
                    if (!(c is Behaviour b) || b.destroyed) continue;
                    if (now) Wake(b);
                    else { Call(b, "OnDisable"); if (b is MonoBehaviour mb) StopCoroutines(mb); }
                }
        }
        internal static void WakeScene()
        {
            deferAwake = false;
            foreach (var g in SceneObjects().Where(x => x.transform.parent == null && x.activeInHierarchy).ToArray()) ActivationChanged(g, true);
        }

        // ---- destroy ----
        internal static void ScheduleDestroy(Object o, float t)
        {
            if (t > 0) delayedDestroy.Add(new KeyValuePair<double, Object>(time + t, o));
            else if (!pendingDestroy.Contains(o)) pendingDestroy.Add(o);
        }
        internal static void DestroyNow(Object o)
        {
            if (o == null) return;
            if (o is GameObject g)
            {
                if (g.activeInHierarchy) { g.active = false; ActivationChanged(g, false); }
                foreach (var t in g.transform.GetComponentsInChildren<Transform>(true).Reverse()) Kill(t.gameObject);
                g.transform.parent?.children.Remove(g.transform);
                g.transform._parent = null;
            }
            else if (o is Transform) Debug.LogError("Cannot destroy a Transform");
            else if (o is Component c)
            {
                if (c is Behaviour b) { Call(b, "OnDisable"); if (b.awoken) Call(b, "OnDestroy"); }
                c.destroyed = true;
                c.gameObject?.components.Remove(c);
                if (c is MonoBehaviour mb) { StopCoroutines(mb); invokes.RemoveAll(i => i.owner == (object)mb); }
            }
            else o.destroyed = true;
        }
        static void Kill(GameObject g)
        {
            if (g.destroyed) return;
            foreach (var c in g.components.ToArray())
                if (c is Behaviour b && b.awoken) Call(b, "OnDestroy");
            foreach (var c in g.components)
            {
                c.destroyed = true;
                if (c is MonoBehaviour mb) { StopCoroutines(mb); invokes.RemoveAll(i => i.owner == (object)mb); }
            }
            g.destroyed = true;
            all.Remove(g);
        }

        // ---- Instantiate ----
        internal static Object Instantiate(Object original)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject src = original as GameObject ?? (original as Component)?.gameObject;
            if (src == null) { var a = original.CloneAsset(); a.name = original.name + "(Clone)"; return a; }
            var map = new Dictionary<Object, Object>();
            var copy = CloneTree(src, map);
            copy.name = src.name + "(Clone)";
            foreach (var c in map.Values.OfType<Component>().ToArray()) Remap(c, map);
            copy.transform._parent = null;
            if (copy.activeInHierarchy) ActivationChanged(copy, true);
            return map[original];
        }
        static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map)
        {
            var g = new GameObject(src.name, true) { tag = src.tag, layer = src.layer, active = src.active };
            map[src] = g;
            foreach (var c in src.components)
            {
                if (c.destroyed) continue;
                var k = (Component)c.RawClone();
                if (k is Transform kt) kt.children = new List<Transform>();
                if (k is Behaviour b) { b.awoken = b.started = b.on = false; }
                g.Attach(k);
                map[c] = k;
            }
            all.Add(g);
            foreach (var ch in src.transform.children)
            {
                var cg = CloneTree(ch.gameObject, map);
                cg.transform._parent = g.transform;
                g.transform.children.Add(cg.transform);
            }
            return g;
        }
        static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();
        static FieldInfo[] Fields(Type t)
        {
            if (fieldCache.TryGetValue(t, out var f)) return f;
            var l = new List<FieldInfo>();
            for (var b = t; b != null && b != typeof(Object); b = b.BaseType)
                l.AddRange(b.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(x => x.Name != "go" && x.Name != "_parent" && x.Name != "children" && !x.IsInitOnly));
            return fieldCache[t] = l.ToArray();
        }
        static object Map(object v, Dictionary<Object, Object> map) { return v is Object o && map.TryGetValue(o, out var r) ? r : v; }
        static void Remap(Component c, Dictionary<Object, Object> map)
        {
            foreach (var f in Fields(c.GetType()))
            {
                var v = f.GetValue(c);
                if (v is Object) f.SetValue(c, Map(v, map));
                else if (v is Array arr && !arr.GetType().GetElementType().IsPrimitive && arr.Rank == 1)
                {
                    var n = (Array)arr.Clone();
                    for (int i = 0; i < n.Length; i++) n.SetValue(Map(n.GetValue(i), map), i);
                    f.SetValue(c, n);
                }
                else if (v is Array pa) f.SetValue(c, pa.Clone());
                else if (v is IList list && v.GetType().IsGenericType && v.GetType().GetGenericTypeDefinition() == typeof(List<>))
                {
                    var n = (IList)Activator.CreateInstance(v.GetType());
                    foreach (var x in list) n.Add(x is EventDelegate d && d.target != null && map.TryGetValue(d.target, out var to)
                        ? new EventDelegate((MonoBehaviour)to, d.methodName) : Map(x, map));   // NGUI's delegates follow the copy, as in Unity
                    f.SetValue(c, n);
                }
            }
        }

        // ---- coroutines ----
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null) return null;
            if (!owner.gameObject.activeInHierarchy) { Debug.LogError("Coroutine couldn't be started because " + owner.name + " is inactive"); return null; }
            var c = new Coroutine { owner = owner };
            c.stack.Push(routine);
            coroutines.Add(c);
            Step(c);
            return c;
        }
        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (var c in coroutines) if (c.owner == (object)owner) c.done = true;
        }
        static void Step(Coroutine c)
        {
            while (!c.done)
            {
                if (c.owner.destroyed) { c.done = true; return; }
                var top = c.stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); c.done = true; return; }
                if (!moved) { c.stack.Pop(); if (c.stack.Count == 0) c.done = true; continue; }
                var cur = top.Current;
                if (cur is IEnumerator e2) { c.stack.Push(e2); continue; }
                c.wait = cur; c.waitFrame = frameCount;
                if (cur is WaitForSeconds w) c.until = time + w.seconds;
                return;
            }
        }
        // phase: 0 fixed step, 1 after Update, 2 end of frame
        static void RunCoroutines(int phase)
        {
            foreach (var c in coroutines.ToArray())
            {
                if (c.done) continue;
                var w = c.wait;
                bool ready;
                if (phase == 0) ready = w is WaitForFixedUpdate;
                else if (phase == 2) ready = w is WaitForEndOfFrame;
                else if (w is WaitForFixedUpdate || w is WaitForEndOfFrame) ready = false;
                else if (frameCount <= c.waitFrame) ready = false;
                else if (w is WaitForSeconds) ready = time >= c.until - 1e-6;
                else if (w is WWW www) ready = www.isDone;
                else if (w is Coroutine co) ready = co.done;
                else ready = true;
                if (ready) Step(c);
            }
            coroutines.RemoveAll(c => c.done);
        }

        // ---- frame loop ----
        static IEnumerable<MonoBehaviour> Running()
        {
            return SceneObjects().Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<MonoBehaviour>()).ToArray();
        }
        static void Run(string message)
        {
            foreach (var b in Running())
                if (b.on && b.started && !b.destroyed && b.gameObject.activeInHierarchy && Has(b, message)) Call(b, message);
        }
        static void RunStarts()
        {
            foreach (var b in Running())
                if (b.on && !b.started && !b.destroyed) { b.started = true; Call(b, "Start"); }
        }
        internal static void Frame()
        {
            frameCount++;
            // times are kept in double from the decimal step (0.02, not 0.0199999995), so they read back round
            double step = Math.Round(frameStep, 6), fixedStep = Math.Round(fixedDeltaTime, 6);
            unscaledTime += step;
            double target = time + step * timeScale;
            RunStarts();
            // Unity caps how far one frame advances time with Time.maximumDeltaTime, which limits
            // how many fixed steps a single frame runs; here nothing caps it, so a large frameStep
            // or timeScale runs every fixed step up to target inside this one loop.
            while (fixedTime + fixedStep <= target + 1e-9)
            {
                fixedTime += fixedStep;
                time = fixedTime; deltaTime = fixedDeltaTime;
                Run("FixedUpdate");
                foreach (var rb in SceneObjects().Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<Rigidbody>()).ToArray()) rb.Integrate(fixedDeltaTime);
                RunCoroutines(0);
            }
            time = target; deltaTime = frameStep * timeScale;
            RunStarts();
            Run("Update");
            RunCoroutines(1);
            foreach (var i in invokes.Where(i => time >= i.at - 1e-6).ToArray())
            {
                invokes.Remove(i);
                if (!i.owner.destroyed) Invoke(i.owner, i.name, null, false);
            }
            foreach (var d in delayedDestroy.Where(d => time >= d.Key).ToArray()) { delayedDestroy.Remove(d); ScheduleDestroy(d.Value, 0); }
            Run("LateUpdate");
            RunCoroutines(2);
            while (pendingDestroy.Count > 0)
            {
                var list = pendingDestroy.ToArray(); pendingDestroy.Clear();
                foreach (var o in list) DestroyNow(o);
            }
            if (pendingLevel != null) { var l = pendingLevel; pendingLevel = null; LoadNow(l, pendingAdditive); }
        }

        internal static void LoadNow(object level, bool additive)
        {
            KeyValuePair<string, Action> scene = default(KeyValuePair<string, Action>);
            int index = -1;
            foreach (var s in scenes)
                if ((level is int i && s.Key == i) || (level is string n && s.Value.Key == n)) { index = s.Key; scene = s.Value; }
            if (index < 0 && !additive) { Debug.LogError("Level " + level + " is not registered"); return; }
            if (!additive)
            {
                foreach (var g in SceneObjects().Where(x => x.transform.parent == null && !x.keepOnLoad).ToArray()) DestroyNow(g);
                pendingDestroy.Clear(); delayedDestroy.Clear();
            }
            deferAwake = true;
            try
            {
                if (index >= 0) scene.Value(); else additiveFallback?.Invoke(level.ToString());
            }
            finally { WakeScene(); }
        }
    }
}
