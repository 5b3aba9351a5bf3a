// Stand-in for the Unity engine: MonoBehaviour (coroutines, Invoke) and yield instructions.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine) { return EngineCore.StartCoroutine(this, routine, null); }
        public Coroutine StartCoroutine(string methodName)
        {
            var r = EngineCore.Invoke(this, methodName, null, false) as IEnumerator;
            return r == null ? null : EngineCore.StartCoroutine(this, r, methodName);
        }
        public void StopCoroutine(IEnumerator routine) { EngineCore.StopCoroutines(this, c => c.root == routine); }
        public void StopCoroutine(Coroutine routine) { if (routine != null) routine.done = true; }
        public void StopCoroutine(string methodName) { EngineCore.StopCoroutines(this, c => c.method == methodName); }
        public void StopAllCoroutines() { EngineCore.StopCoroutines(this, c => true); }

        public void Invoke(string methodName, float time) { EngineCore.invokes.Add(new EngineCore.Inv { owner = this, name = methodName, at = EngineCore.time + time, repeat = -1 }); }
        public void InvokeRepeating(string methodName, float time, float repeatRate) { EngineCore.invokes.Add(new EngineCore.Inv { owner = this, name = methodName, at = EngineCore.time + time, repeat = repeatRate }); }
        public void CancelInvoke() { EngineCore.invokes.RemoveAll(i => i.owner == (object)this); }
        public void CancelInvoke(string methodName) { EngineCore.invokes.RemoveAll(i => i.owner == (object)this && i.name == methodName); }
        public bool IsInvoking() { return EngineCore.invokes.Exists(i => i.owner == (object)this); }
        public bool IsInvoking(string methodName) { return EngineCore.invokes.Exists(i => i.owner == (object)this && i.name == methodName); }
    }

    public class YieldInstruction { }
    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator root;
        internal string method;
        internal Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object wait;
        internal int waitFrame;
        internal double until;
        internal bool done;
    }
    public sealed class WaitForSeconds : YieldInstruction { internal float seconds; public WaitForSeconds(float seconds) { this.seconds = seconds; } }
    public sealed class WaitForFixedUpdate : YieldInstruction { }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get { return true; } }
    }
}
