// Stand-in for the Unity engine: yield instructions, Coroutine, AsyncOperation and the coroutine scheduler.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine {
    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public sealed class WaitForFixedUpdate : YieldInstruction { }

    // Waits while keepWaiting is true (checked when yielded, then once a frame after Update).
    public abstract class CustomYieldInstruction : IEnumerator {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public virtual void Reset() { }
    }

    public class AsyncOperation : YieldInstruction {
        Action<AsyncOperation> completedHandlers;

        public AsyncOperation() { }

        public bool isDone { get; private set; }
        public float progress { get; internal set; }
        /// <summary>
        /// This value is only stored, and Complete never reads it, while in Unity a scene load with
        /// it false stops at progress 0.9 and is not done until it is set true.
        /// </summary>
        public bool allowSceneActivation { get; set; } = true;
        /// <summary>
        /// This value is only stored and nothing here orders operations by it, while Unity uses it
        /// to order pending asynchronous operations.
        /// </summary>
        public int priority { get; set; }

        // Like Unity, a handler added after completion is called at once.
        public event Action<AsyncOperation> completed {
            add {
                if (isDone)
                    value?.Invoke(this);
                else
                    completedHandlers += value;
            }
            remove => completedHandlers -= value;
        }

        internal void Complete() {
            if (isDone)
                return;
            isDone = true;
            progress = 1f;
            Action<AsyncOperation> handlers = completedHandlers;
            completedHandlers = null;
            try {
                handlers?.Invoke(this);
            } catch (Exception e) {
                Debug.LogException(e);
            }
        }
    }

    public sealed class Coroutine : YieldInstruction {
        internal MonoBehaviour owner;
        internal IEnumerator root;
        internal readonly List<IEnumerator> stack = new List<IEnumerator>();
        internal bool done;
        internal Coroutines.Wait wait;
        internal int waitFrame;
        internal float waitUntil;
        internal object waitOn;
        internal List<Coroutine> waiters;

        internal Coroutine() { }
    }

    internal static class Coroutines {
        internal enum Wait { NextFrame, Seconds, EndOfFrame, FixedUpdate, Custom, Async, Coroutine }

        internal static readonly List<Coroutine> all = new List<Coroutine>();

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine) {
            var co = new Coroutine { owner = owner, root = routine };
            co.stack.Add(routine);
            owner.coroutines.Add(co);
            all.Add(co);
            Step(co);
            return co;
        }

        internal static void Stop(Coroutine co) {
            co.done = true;
            co.owner.coroutines.Remove(co);
        }

        // Runs the coroutine until it waits or ends. A nested IEnumerator runs at once as part of it.
        static void Step(Coroutine co) {
            while (!co.done) {
                IEnumerator top = co.stack[co.stack.Count - 1];
                bool more;
                try {
                    more = top.MoveNext();
                } catch (Exception e) {
                    Debug.LogException(e);
                    Finish(co);
                    return;
                }
                if (co.done)
                    return;
                if (!more) {
                    co.stack.RemoveAt(co.stack.Count - 1);
                    if (co.stack.Count == 0) {
                        Finish(co);
                        return;
                    }
                    continue;
                }
                if (Waits(co, top.Current))
                    return;
            }
        }

        static void Finish(Coroutine co) {
            Stop(co);
            // Coroutines waiting for this one go on at once.
            if (co.waiters != null)
                foreach (Coroutine other in co.waiters.ToArray())
                    if (!other.done && other.wait == Wait.Coroutine && other.waitOn == co)
                        Step(other);
        }

        // Sets what the coroutine waits for; false when `y` is an IEnumerator pushed to run now.
        static bool Waits(Coroutine co, object y) {
            co.waitFrame = Time.frameCount;
            co.waitOn = y;
            switch (y) {
                case WaitForSeconds w:
                    co.wait = Wait.Seconds;
                    co.waitUntil = Time.time + w.seconds;
                    return true;
                case WaitForEndOfFrame _:
                    co.wait = Wait.EndOfFrame;
                    return true;
                case WaitForFixedUpdate _:
                    co.wait = Wait.FixedUpdate;
                    return true;
                case Coroutine other:
                    co.wait = other.done ? Wait.NextFrame : Wait.Coroutine;
                    (other.waiters ??= new List<Coroutine>()).Add(co);
                    return true;
                case AsyncOperation _:
                    co.wait = Wait.Async;
                    return true;
                case CustomYieldInstruction custom:
                    co.wait = Wait.Custom;
                    return KeepWaiting(custom);
                case IEnumerator nested:
                    co.stack.Add(nested);
                    return false;
                default:
                    co.wait = Wait.NextFrame;
                    return true;
            }
        }

        static bool KeepWaiting(CustomYieldInstruction custom) {
            try {
                return custom.keepWaiting;
            } catch (Exception e) {
                Debug.LogException(e);
                return false;
            }
        }

        static bool Ready(Coroutine co) {
            if (co.waitFrame >= Time.frameCount)
                return false;
            switch (co.wait) {
                case Wait.NextFrame: return true;
                case Wait.Seconds: return Time.time >= co.waitUntil;
                case Wait.Custom: return !KeepWaiting((CustomYieldInstruction)co.waitOn);
                case Wait.Async: return ((AsyncOperation)co.waitOn).isDone;
                case Wait.Coroutine: return ((Coroutine)co.waitOn).done;
                default: return false;
            }
        }

        // After Update: null, WaitForSeconds, custom instructions, AsyncOperation, other coroutines.
        internal static void RunUpdatePhase() {
            int n = all.Count;
            for (int i = 0; i < n; i++) {
                Coroutine co = all[i];
                if (!co.done && Ready(co))
                    Step(co);
            }
        }

        // WaitForEndOfFrame or WaitForFixedUpdate: everything waiting for it when the phase begins.
        internal static void RunPhase(Wait kind) {
            foreach (Coroutine co in all.FindAll(c => !c.done && c.wait == kind))
                if (!co.done && co.wait == kind)
                    Step(co);
        }

        internal static void Compact() => all.RemoveAll(c => c.done);

        internal static void Clear() {
            foreach (Coroutine co in all)
                co.done = true;
            all.Clear();
        }
    }
}
