// Stand-in for the engine's Coroutine and yield instructions, stepped by EngineLoop.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        internal readonly IEnumerator root;
        internal readonly string methodName;
        readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        object wait;
        float until;
        int waitFrame;
        internal bool done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            this.owner = owner; root = routine; this.methodName = methodName;
            stack.Push(routine);
        }

        internal void Stop() { done = true; stack.Clear(); EngineLoop.coroutines.Remove(this); }

        internal bool Ready()
        {
            if (Time.frameCount <= waitFrame) return false;
            switch (wait)
            {
                case WaitForSeconds _: return Time.time >= until;
                case WaitForSecondsRealtime _: return Time.unscaledTime >= until;
                case CustomYieldInstruction c: return !c.keepWaiting;
                case Coroutine c: return c.done;
                case AsyncOperation a: return a.isDone;
                // Any other yield, including WaitForEndOfFrame and WaitForFixedUpdate, resumes on
                // the next frame here. Unity resumes the end-of-frame wait within the same frame,
                // and the fixed-update wait after the next physics step.
                default: return true;
            }
        }

        // Runs the routine until it yields something to wait for, or ends.
        internal void Advance()
        {
            while (stack.Count > 0 && !done)
            {
                var e = stack.Peek();
                bool more;
                try { more = e.MoveNext(); }
                catch (Exception ex) { Debug.LogException(ex, owner); Stop(); return; }
                if (done) return;
                if (!more) { stack.Pop(); continue; }
                object y = e.Current;
                if (y is IEnumerator inner && !(y is CustomYieldInstruction)) { stack.Push(inner); continue; }
                wait = y;
                waitFrame = Time.frameCount;
                if (y is WaitForSeconds s) until = Time.time + s.seconds;
                else if (y is WaitForSecondsRealtime r) until = Time.unscaledTime + r.waitTime;
                return;
            }
            if (!done) Stop();
        }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class WaitForFixedUpdate : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public virtual void Reset() { }
    }
    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        public float waitTime { get; set; }
        readonly float end;
        public WaitForSecondsRealtime(float time) { waitTime = time; end = Time.unscaledTime + time; }
        public override bool keepWaiting => Time.unscaledTime < end;
    }
    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> predicate;
        public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting => !predicate();
    }
    public sealed class WaitWhile : CustomYieldInstruction
    {
        readonly Func<bool> predicate;
        public WaitWhile(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting => predicate();
    }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
        /// <summary>
        /// Jumps straight from 0.9 to 1 here; Unity's progress climbs from 0 while loading.
        /// </summary>
        public float progress => isDone ? 1f : 0.9f;
        public bool allowSceneActivation { get; set; } = true;
        public int priority { get; set; }
        public event Action<AsyncOperation> completed;
        internal void Complete() { isDone = true; completed?.Invoke(this); }
    }
}
