// Stands in for UnityEngine.MonoBehaviour and its coroutines, Invoke and yield instructions; EngineLoop drives them.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, isOn, started;

        /// <summary>Runs to the first yield at once, as in Unity; refused on an inactive object.</summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!gameObject.live || !gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                return null;
            }
            // A null routine is still queued here, and its first Advance logs the
            // NullReferenceException and ends it; Unity's StartCoroutine throws on a null routine
            // instead.
            Coroutine co = new Coroutine(this, routine);
            EngineLoop.coroutines.Add(co);
            co.Advance();
            return co;
        }
        public void StopCoroutine(IEnumerator routine)
        {
            foreach (Coroutine co in EngineLoop.coroutines)
                if (co.owner == this && co.routine == routine)
                    co.done = true;
        }
        public void StopAllCoroutines()
        {
            foreach (Coroutine co in EngineLoop.coroutines)
                if (co.owner == this)
                    co.done = true;
        }

        /// <summary>Calls the named parameterless method after delay seconds of the simulated clock.</summary>
        public void Invoke(string methodName, float delay)
        {
            EngineLoop.invokes.Add(new EngineLoop.Invocation { owner = this, method = methodName, time = Time.time + delay });
        }
        public void CancelInvoke(string methodName)
        {
            EngineLoop.invokes.RemoveAll(i => i.owner == this && i.method == methodName);
        }
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    /// <summary>A coroutine waiting on it resumes once isDone.</summary>
    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        internal readonly IEnumerator routine;
        readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        object wait;
        int frame;
        double until;
        internal bool done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            this.routine = routine;
            stack.Push(routine);
        }

        internal bool ready
        {
            get
            {
                if (EngineLoop.frame <= frame)
                    return false;
                if (wait is WaitForSeconds)
                    return Time.now >= until;
                if (wait is AsyncOperation op)
                    return op.isDone;
                if (wait is Coroutine co)
                    return co.done;
                return true;
            }
        }

        /// <summary>Runs until the next yield; a yielded enumerator runs nested at once.</summary>
        internal void Advance()
        {
            while (!done)
            {
                if (stack.Count == 0)
                {
                    done = true;
                    return;
                }
                IEnumerator top = stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogError(e);
                    done = true;
                    return;
                }
                if (!more)
                {
                    stack.Pop();
                    continue;
                }
                if (top.Current is IEnumerator nested)
                {
                    stack.Push(nested);
                    continue;
                }
                wait = top.Current;
                frame = EngineLoop.frame;
                if (wait is WaitForSeconds w)
                    until = Time.now + w.seconds;
                return;
            }
        }
    }
}
