// Stand-in for Unity's engine API (UnityEngine): coroutines, yield instructions and AsyncOperation.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction {
        internal MonoBehaviour owner;
        internal IEnumerator root;
        internal string methodName;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object wait;
        internal float waitUntil;
        internal int yieldFrame;
        internal bool done;
        internal Coroutine() { }
    }

    public sealed class WaitForSeconds : YieldInstruction {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class WaitForFixedUpdate : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public virtual void Reset() { }
    }
    public class WaitForSecondsRealtime : CustomYieldInstruction {
        float until = -1f;
        public float waitTime { get; set; }
        public WaitForSecondsRealtime(float time) { waitTime = time; }
        public override bool keepWaiting {
            get {
                if (until < 0f) until = Time.realtimeSinceStartup + waitTime;
                bool wait = Time.realtimeSinceStartup < until;
                if (!wait) Reset();
                return wait;
            }
        }
        public override void Reset() { until = -1f; }
    }
    public sealed class WaitUntil : CustomYieldInstruction {
        readonly Func<bool> predicate;
        public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting => !predicate();
    }
    public sealed class WaitWhile : CustomYieldInstruction {
        readonly Func<bool> predicate;
        public WaitWhile(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting => predicate();
    }

    public class AsyncOperation : YieldInstruction {
        /// <summary>
        /// This stub has no public completed event, unlike Unity's AsyncOperation, so nothing can
        /// add to these handlers and Complete never calls any.
        /// </summary>
        Action<AsyncOperation> completedHandlers;
        internal bool done;
        internal float prog;
        public bool isDone => done;
        public float progress => done ? 1f : prog;
        public int priority { get; set; }
        public bool allowSceneActivation { get; set; } = true;
        internal void Complete() {
            if (done) return;
            done = true;
            var h = completedHandlers; completedHandlers = null;
            if (h == null) return;
            try { h(this); } catch (Exception ex) { Debug.LogException(ex); }
        }
    }
    public class ResourceRequest : AsyncOperation {
        internal Object loaded;
        public Object asset => loaded;
    }

    internal static class Coroutines {
        internal enum Phase { Fixed, Normal, EndOfFrame }
        static readonly List<Coroutine> running = new List<Coroutine>();

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string methodName) {
            if (routine == null) { Debug.LogError("Coroutine is null"); return null; }
            if (owner.destroyed || owner.gameObject == null || !owner.gameObject.activeInHierarchy || Engine.IsPrefabPart(owner.gameObject)) {
                Debug.LogError($"Coroutine couldn't be started because the the game object '{owner.name}' is inactive!");
                return null;
            }
            var c = new Coroutine { owner = owner, root = routine, methodName = methodName };
            c.stack.Push(routine);
            running.Add(c);
            Run(c);
            return c;
        }
        internal static void Stop(MonoBehaviour owner, Func<Coroutine, bool> which) {
            foreach (var c in running.ToArray()) if (c.owner == (object)owner && !c.done && which(c)) Finish(c);
        }
        internal static void Clear() { foreach (var c in running) c.done = true; running.Clear(); }
        static void Finish(Coroutine c) { c.done = true; c.stack.Clear(); running.Remove(c); }
        static bool OwnerAlive(Coroutine c) => !c.owner.destroyed && c.owner.gameObject != null && !c.owner.gameObject.destroyed && c.owner.gameObject.activeInHierarchy;

        static void Run(Coroutine c) {
            while (!c.done) {
                if (!OwnerAlive(c)) { Finish(c); return; }
                var top = c.stack.Peek();
                bool more;
                try { more = top.MoveNext(); } catch (Exception ex) { Debug.LogException(ex, c.owner); Finish(c); return; }
                if (c.done) return;
                if (!more) { c.stack.Pop(); if (c.stack.Count == 0) { Finish(c); return; } continue; }
                var y = top.Current;
                if (y is IEnumerator e && !(y is CustomYieldInstruction)) { c.stack.Push(e); continue; }
                c.wait = y;
                c.yieldFrame = Time.frameCount;
                if (y is WaitForSeconds w) c.waitUntil = Time.time + w.seconds;
                return;
            }
        }

        static bool Ready(Coroutine c, Phase phase) {
            bool later = Time.frameCount > c.yieldFrame;
            switch (c.wait) {
                case WaitForEndOfFrame _: return phase == Phase.EndOfFrame;
                case WaitForFixedUpdate _: return phase == Phase.Fixed && later;
                default: if (phase != Phase.Normal || !later) return false; break;
            }
            switch (c.wait) {
                case WaitForSeconds _: return Time.time >= c.waitUntil;
                case CustomYieldInstruction cy:
                    try { return !cy.keepWaiting; } catch (Exception ex) { Debug.LogException(ex, c.owner); Finish(c); return false; }
                case Coroutine other: return other.done;
                case AsyncOperation op: return op.isDone;
                default: return true;
            }
        }

        internal static void Resume(Phase phase) {
            foreach (var c in running.ToArray()) {
                if (c.done) continue;
                if (!OwnerAlive(c)) { Finish(c); continue; }
                if (Ready(c, phase) && !c.done) Run(c);
            }
        }
    }
}
