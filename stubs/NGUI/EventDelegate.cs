// Stand-in for the NGUI UI library: only the members the game's scripts call.
// An EventDelegate calls either a callback or a parameterless method of a target, by name.
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public class EventDelegate
{
    public delegate void Callback();

    MonoBehaviour mTarget;
    string mMethodName;
    Callback mCallback;

    public EventDelegate() { }
    public EventDelegate(Callback call) { Set(call); }
    public EventDelegate(MonoBehaviour target, string methodName) { Set(target, methodName); }

    public MonoBehaviour target { get { return mTarget; } }
    public string methodName { get { return mMethodName; } }

    public void Set(Callback call)
    {
        Set(call != null ? call.Target as MonoBehaviour : null, call);
    }

    public void Set(MonoBehaviour target, Callback call)
    {
        mTarget = target;
        mCallback = call;
        mMethodName = call != null ? call.Method.Name : null;
    }

    public void Set(MonoBehaviour target, string methodName)
    {
        mTarget = target;
        mCallback = null;
        mMethodName = methodName;
    }

    /// <summary>Runs the call; false when there is nothing to call or its target was destroyed.</summary>
    public bool Execute()
    {
        bool targetDestroyed = !ReferenceEquals(mTarget, null) && mTarget == null;
        if (targetDestroyed) return false;
        if (mCallback != null)
        {
            mCallback();
            return true;
        }
        if (mTarget == null || string.IsNullOrEmpty(mMethodName)) return false;
        for (System.Type t = mTarget.GetType(); t != null; t = t.BaseType)
        {
            MethodInfo m = t.GetMethod(mMethodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, System.Type.EmptyTypes, null);
            if (m != null)
            {
                m.Invoke(mTarget, null);
                return true;
            }
        }
        Debug.Log("EventDelegate: " + mTarget.GetType().Name + " has no method " + mMethodName);
        return false;
    }

    public override string ToString()
    {
        return (mTarget != null ? mTarget.GetType().Name + "." : "") + mMethodName;
    }

    /// <summary>Runs each delegate in order; a callback that clears the list ends the run.</summary>
    public static void Execute(List<EventDelegate> list)
    {
        if (list == null) return;
        for (int i = 0; i < list.Count; i++)
        {
            EventDelegate d = list[i];
            if (d != null) d.Execute();
        }
    }

    public static void Add(List<EventDelegate> list, EventDelegate del)
    {
        if (list != null && del != null && !list.Contains(del)) list.Add(del);
    }

    public static void Clear(List<EventDelegate> list)
    {
        if (list != null) list.Clear();
    }
}
