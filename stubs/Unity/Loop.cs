// Stand-in for Unity's player loop (UnityEngine): frames, Start and Update, coroutines, Invoke,
// Time, and a SynchronizationContext so that `await` in the scripts resumes on the loop.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_seconds;

        public WaitForSeconds(float seconds) { m_seconds = seconds; }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour m_owner;
        internal readonly Stack<IEnumerator> m_stack = new Stack<IEnumerator>();
        internal Func<bool> m_ready = () => true;
        internal bool m_done;
        internal bool m_detached;
    }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
        /// <summary>
        /// This returns the frame clock, which advances by one fixed frame time per step, not the
        /// wall-clock time since startup that Unity reports.
        /// </summary>
        public static float realtimeSinceStartup { get { return time; } }
        public static int frameCount { get; internal set; }
    }

    internal static class Loop
    {
        sealed class InvokeEntry
        {
            public MonoBehaviour owner;
            public string method;
            public float due;
            public float rate;
        }

        sealed class LoopContext : SynchronizationContext
        {
            public override void Post(SendOrPostCallback d, object state) { s_posted.Enqueue(() => d(state)); }

            public override void Send(SendOrPostCallback d, object state) { d(state); }
        }

        static readonly ConcurrentQueue<Action> s_posted = new ConcurrentQueue<Action>();
        static readonly SynchronizationContext s_context = new LoopContext();
        static List<Coroutine> s_coroutines = new List<Coroutine>();
        static List<InvokeEntry> s_invokes = new List<InvokeEntry>();

        internal static void UseContext() { SynchronizationContext.SetSynchronizationContext(s_context); }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine co = new Coroutine { m_owner = owner };
            co.m_stack.Push(routine);
            s_coroutines.Add(co);
            Advance(co);
            return co;
        }

        /// <summary>A coroutine that goes on while its owner is inactive, until it is destroyed.</summary>
        internal static void StartDetached(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine co = StartCoroutine(owner, routine);
            co.m_detached = true;
        }

        /// <summary>Runs the coroutine to its next yield and notes what it waits for.</summary>
        static void Advance(Coroutine co)
        {
            while (co.m_stack.Count > 0)
            {
                IEnumerator top = co.m_stack.Peek();
                bool more = false;
                Messages.Guard(() => more = top.MoveNext());
                if (!more || co.m_done)
                {
                    co.m_stack.Pop();
                    if (co.m_done) break;
                    continue;
                }
                object current = top.Current;
                int frame = Time.frameCount;
                switch (current)
                {
                    case WaitForSeconds w:
                        float due = Time.time + w.m_seconds;
                        co.m_ready = () => Time.time >= due;
                        return;
                    case AsyncOperation op:
                        co.m_ready = () => op.isDone;
                        return;
                    case Coroutine inner:
                        co.m_ready = () => inner.m_done;
                        return;
                    case IEnumerator nested:
                        co.m_stack.Push(nested);
                        continue;
                    default:
                        co.m_ready = () => Time.frameCount > frame;
                        return;
                }
            }
            co.m_done = true;
            s_coroutines.Remove(co);
        }

        /// <summary>Stops the coroutines whose owner is destroyed or, unless detached, inactive.</summary>
        internal static void StopInactiveCoroutines()
        {
            foreach (Coroutine co in s_coroutines.ToArray())
            {
                if (!co.m_owner || (!co.m_detached && !co.m_owner.gameObject.activeInHierarchy))
                {
                    co.m_done = true;
                    s_coroutines.Remove(co);
                }
            }
        }

        internal static void AddInvoke(MonoBehaviour owner, string method, float time, float rate)
        {
            s_invokes.Add(new InvokeEntry { owner = owner, method = method, due = Time.time + time, rate = rate });
        }

        internal static void CancelInvoke(MonoBehaviour owner, string method)
        {
            s_invokes.RemoveAll(e => e.owner == owner && e.method == method);
        }

        /// <summary>One frame: time, finished web requests, posted continuations, Start, Update,
        /// Invoke, coroutines, tweens, then the objects destroyed during the frame.</summary>
        internal static void Frame(float deltaTime)
        {
            UseContext();
            Time.deltaTime = deltaTime;
            Time.time += deltaTime;
            Time.frameCount++;

            Networking.Net.Poll();
            while (s_posted.TryDequeue(out Action action)) Messages.Guard(action);

            while (Scene.s_pendingStart.Count > 0)
            {
                List<MonoBehaviour> batch = Scene.s_pendingStart;
                Scene.s_pendingStart = new List<MonoBehaviour>();
                foreach (MonoBehaviour mb in batch)
                {
                    if (mb.m_started || !mb || !mb.isActiveAndEnabled) continue;
                    mb.m_started = true;
                    Messages.Call(mb, "Start");
                }
            }

            // Only Update is sent each frame; LateUpdate and FixedUpdate, which Unity also calls,
            // are never called here.
            foreach (MonoBehaviour mb in Scene.s_behaviours.ToArray())
            {
                if (mb.m_started && mb && mb.isActiveAndEnabled) Messages.Call(mb, "Update");
            }

            foreach (InvokeEntry e in s_invokes.ToArray())
            {
                if (!e.owner)
                {
                    s_invokes.Remove(e);
                    continue;
                }
                if (Time.time + 1e-4f < e.due || !s_invokes.Contains(e)) continue;
                if (e.rate < 0) s_invokes.Remove(e);
                else e.due += e.rate;
                // When the behaviour has no method of that name, the call does nothing and nothing
                // is logged, whereas Unity logs an error when an Invoke names a method it cannot
                // call.
                Messages.Call(e.owner, e.method);
            }

            StopInactiveCoroutines();
            foreach (Coroutine co in s_coroutines.ToArray())
            {
                if (co.m_done) continue;
                bool ready = false;
                Messages.Guard(() => ready = co.m_ready());
                if (ready) Advance(co);
            }

            DG.Tweening.TweenRunner.Update(deltaTime);
            Scene.FlushDestroyed();
        }

        internal static void Clear()
        {
            s_coroutines = new List<Coroutine>();
            s_invokes = new List<InvokeEntry>();
            while (s_posted.TryDequeue(out _)) { }
            Scene.s_pendingStart.Clear();
        }
    }
}
