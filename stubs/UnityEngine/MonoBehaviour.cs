// Stand-in for the Unity engine: MonoBehaviour (coroutines, Invoke) and yield instructions.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine) { return EngineCore.StartCoroutine(this, routine); }

        public void Invoke(string methodName, float time) { EngineCore.invokes.Add(new EngineCore.Inv { owner = this, name = methodName, at = EngineCore.time + time }); }
    }

    public class YieldInstruction { }
    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object wait;
        internal int waitFrame;
        internal double until;
        internal bool done;
    }
    public sealed class WaitForSeconds : YieldInstruction { internal float seconds; public WaitForSeconds(float seconds) { this.seconds = seconds; } }
    public sealed class WaitForFixedUpdate : YieldInstruction { }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    /// <summary>
    /// AsyncOperation has no members in this stub, unlike Unity's, which reports isDone and
    /// progress.
    /// </summary>
    public class AsyncOperation : YieldInstruction { }
}
