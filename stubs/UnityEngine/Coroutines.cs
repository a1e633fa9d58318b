// Stand-in for Unity's coroutines (Unity is not on this machine): YieldInstruction, WaitForSeconds
// (simulated time), WaitUntil, WaitForEndOfFrame, Coroutine, and the scheduler that Engine.Frame
// steps. The first step runs inside StartCoroutine, as in Unity.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public void Reset() { }
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> predicate;
        public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting => !predicate();
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal bool finished;
        internal object wait;
        internal long waitFrame;
        internal bool waitInEndPhase;
        internal double until;
        internal Coroutine child;
        internal bool childDoneAtYield; // a child already done when yielded: resume next frame
        internal Coroutine nested;   // child started from a yielded IEnumerator: stops with this one
        internal Coroutine waiter;   // the coroutine waiting for this one
        internal Coroutine() { }
    }

    internal static class Scheduler
    {
        static readonly List<Coroutine> running = new List<Coroutine>();
        static bool inEndPhase, inRun;

        internal static void Clear() { foreach (var c in running) c.finished = true; running.Clear(); }

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
        {
            var co = new Coroutine { owner = owner, routine = routine };
            running.Add(co);
            Step(co);
            return co;
        }

        static void Step(Coroutine co)
        {
            bool more;
            try { more = co.routine.MoveNext(); }
            catch (Exception e) { Debug.LogException(e); more = false; }
            if (!more)
            {
                Finish(co);
                // The waiting parent goes on at once, as in Unity (within the frame's coroutine pass).
                Coroutine parent = co.waiter;
                co.waiter = null;
                if (parent != null && !parent.finished && parent.child == co && inRun && !inEndPhase && parent.owner != null && parent.owner.gameObject.activeInHierarchy) Step(parent);
                return;
            }
            object y = co.routine.Current;
            co.wait = y;
            co.waitFrame = Engine.frameCount;
            co.waitInEndPhase = inEndPhase;
            co.child = null;
            if (y is WaitForSeconds w) co.until = Engine.now + w.seconds;
            else if (y is Coroutine c) co.child = c;
            else if (y is IEnumerator e && !(y is CustomYieldInstruction))
            {
                co.child = co.nested = Start(co.owner, e);
            }
            co.childDoneAtYield = co.child != null && co.child.finished;
            if (co.child != null && !co.child.finished) co.child.waiter = co;
        }

        static void Finish(Coroutine co)
        {
            co.finished = true;
            if (co.nested != null && !co.nested.finished) Finish(co.nested);
        }

        internal static void StopAll(MonoBehaviour owner)
        {
            foreach (var co in running) if ((object)co.owner == owner) Finish(co);
        }
        internal static void StopAllOn(GameObject go)
        {
            foreach (var co in running) if ((object)co.owner.owner == go) Finish(co);
        }

        static bool Ready(Coroutine co, bool endPhase)
        {
            object y = co.wait;
            if (y is WaitForEndOfFrame) return endPhase && (Engine.frameCount > co.waitFrame || !co.waitInEndPhase);
            if (endPhase) return false;
            bool nextFrame = Engine.frameCount > co.waitFrame;
            if (co.child != null) return co.child.finished && (nextFrame || !co.childDoneAtYield);
            // Time here is Engine.now, which always grows by FrameSeconds per frame. Unity's
            // WaitForSeconds follows scaled game time, and this check reads no time scale.
            if (y is WaitForSeconds) return nextFrame && Engine.now >= co.until - 1e-6;
            if (y is CustomYieldInstruction c)
            {
                if (!nextFrame) return false;
                try { return !c.keepWaiting; }
                catch (Exception e) { Debug.LogException(e); Finish(co); return false; }
            }
            return nextFrame;
        }

        internal static void Run(bool endPhase)
        {
            inEndPhase = endPhase;
            inRun = true;
            foreach (var co in running.ToArray())
            {
                if (co.finished) continue;
                MonoBehaviour o = co.owner;
                if (o == null || o.owner == null || !o.owner.activeInHierarchy) { Finish(co); continue; }
                if (Ready(co, endPhase)) Step(co);
            }
            running.RemoveAll(c => c.finished);
            inEndPhase = false;
            inRun = false;
        }
    }
}
