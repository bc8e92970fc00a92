// Part of the engine stand-in for Unity: stands in for coroutines and their yield instructions (WaitForSeconds,
// WaitUntil, WaitForEndOfFrame, nested routines, AsyncOperation, CustomYieldInstruction) and for Invoke timers.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class WaitForEndOfFrame : YieldInstruction { }
    /// <summary>
    /// Step has no case for this type, so a routine that yields it takes the NextFrame branch and
    /// resumes on the next frame's pass after Update. Unity resumes it after the next FixedUpdate
    /// instead.
    /// </summary>
    public sealed class WaitForFixedUpdate : YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_Seconds;
        public WaitForSeconds(float seconds) { m_Seconds = seconds; }
    }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public virtual void Reset() { }
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> m_Predicate;
        public WaitUntil(Func<bool> predicate) { m_Predicate = predicate; }
        public override bool keepWaiting { get { return !m_Predicate(); } }
    }

    public sealed class WaitWhile : CustomYieldInstruction
    {
        readonly Func<bool> m_Predicate;
        public WaitWhile(Func<bool> predicate) { m_Predicate = predicate; }
        public override bool keepWaiting { get { return m_Predicate(); } }
    }

    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        float m_WaitUntil = -1f;
        public float waitTime { get; set; }
        public WaitForSecondsRealtime(float time) { waitTime = time; }
        public override bool keepWaiting
        {
            get
            {
                if (m_WaitUntil < 0f) m_WaitUntil = Time.realtimeSinceStartup + waitTime;
                if (Time.realtimeSinceStartup < m_WaitUntil) return true;
                m_WaitUntil = -1f;
                return false;
            }
        }
        public override void Reset() { m_WaitUntil = -1f; }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal CoroutineState State;
        internal Coroutine() { }
        internal static Coroutine Finished() { return new Coroutine { State = new CoroutineState { Done = true } }; }
    }

    public class AsyncOperation : YieldInstruction
    {
        bool m_IsDone;
        float m_Progress;
        Action<AsyncOperation> m_Completed;
        public bool isDone { get { Poll(); return m_IsDone; } }
        public float progress { get { Poll(); return m_IsDone ? 1f : m_Progress; } }
        public int priority { get; set; }
        public bool allowSceneActivation { get; set; } = true;
        public event Action<AsyncOperation> completed
        {
            add { if (m_IsDone) value(this); else m_Completed += value; }
            remove { m_Completed -= value; }
        }
        // Subclasses that finish on a background task move their result over here.
        internal virtual void Poll() { }
        internal void SetProgress(float p) { m_Progress = p; }
        internal void SetDone()
        {
            if (m_IsDone) return;
            m_IsDone = true;
            m_Progress = 1f;
            Action<AsyncOperation> c = m_Completed;
            m_Completed = null;
            if (c != null) c(this);
        }
        internal static AsyncOperation Done() { AsyncOperation op = new AsyncOperation(); op.SetDone(); return op; }
    }

    internal sealed class CoroutineState
    {
        public MonoBehaviour Owner;
        public string Name;
        public IEnumerator Root;
        public readonly Stack<IEnumerator> Stack = new Stack<IEnumerator>();
        public Coroutine Handle;
        public WaitKind Kind;
        public object WaitObject;
        public float ResumeAt;
        public int YieldFrame;
        public bool Done;
    }

    internal enum WaitKind { NextFrame, Seconds, EndOfFrame, Routine, Operation, Custom }

    internal static class Coroutines
    {
        internal static readonly List<CoroutineState> s_All = new List<CoroutineState>();

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string name)
        {
            if (!owner.gameObject.InScene || !owner.gameObject.activeInHierarchy || owner.m_Destroyed)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return Coroutine.Finished();
            }
            CoroutineState s = new CoroutineState { Owner = owner, Name = name, Root = routine };
            s.Handle = new Coroutine { State = s };
            s.Stack.Push(routine);
            s_All.Add(s);
            Step(s);
            return s.Handle;
        }

        internal static void Stop(MonoBehaviour owner, Predicate<CoroutineState> match)
        {
            foreach (CoroutineState s in s_All.ToArray())
                if (s.Owner == (object)owner && !s.Done && match(s)) Finish(s);
        }

        static void Finish(CoroutineState s)
        {
            s.Done = true;
            s.Stack.Clear();
            s_All.Remove(s);
        }

        static bool OwnerAlive(CoroutineState s)
        {
            return !s.Owner.m_Destroyed && s.Owner.gameObject != null && s.Owner.gameObject.activeInHierarchy;
        }

        // Runs the routine until its next yield and records what it waits for.
        static void Step(CoroutineState s)
        {
            while (!s.Done)
            {
                if (!OwnerAlive(s)) { Finish(s); return; }
                IEnumerator top = s.Stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e, s.Owner); Finish(s); return; }
                if (s.Done) return;
                if (!moved)
                {
                    s.Stack.Pop();
                    if (s.Stack.Count == 0) { Finish(s); return; }
                    continue;
                }
                object y = top.Current;
                s.YieldFrame = Time.frameCount;
                s.WaitObject = y;
                if (y is WaitForEndOfFrame) s.Kind = WaitKind.EndOfFrame;
                else if (y is WaitForSeconds) { s.Kind = WaitKind.Seconds; s.ResumeAt = Time.time + ((WaitForSeconds)y).m_Seconds; }
                else if (y is Coroutine) s.Kind = WaitKind.Routine;
                else if (y is AsyncOperation) s.Kind = WaitKind.Operation;
                else if (y is CustomYieldInstruction)
                {
                    // As in Unity it is a nested routine: asked at once, and finished at once when not waiting.
                    bool wait;
                    try { wait = ((CustomYieldInstruction)y).keepWaiting; }
                    catch (Exception e) { Debug.LogException(e, s.Owner); Finish(s); return; }
                    if (!wait) continue;
                    s.Kind = WaitKind.Custom;
                }
                else if (y is IEnumerator) { s.Stack.Push((IEnumerator)y); continue; }
                else s.Kind = WaitKind.NextFrame;
                return;
            }
        }

        static bool Ready(CoroutineState s)
        {
            if (Time.frameCount <= s.YieldFrame) return false;
            switch (s.Kind)
            {
                case WaitKind.NextFrame: return true;
                case WaitKind.Seconds: return Time.time >= s.ResumeAt;
                case WaitKind.Routine: { CoroutineState o = ((Coroutine)s.WaitObject).State; return o == null || o.Done; }
                case WaitKind.Operation: return ((AsyncOperation)s.WaitObject).isDone;
                case WaitKind.Custom: return !((CustomYieldInstruction)s.WaitObject).keepWaiting;
                default: return false;
            }
        }

        // The per-frame pass after Update (endOfFrame=false) and the pass after LateUpdate (true).
        internal static void Tick(bool endOfFrame)
        {
            foreach (CoroutineState s in s_All.ToArray())
            {
                if (s.Done) continue;
                if (!OwnerAlive(s)) { Finish(s); continue; }
                bool ready;
                if (endOfFrame) ready = s.Kind == WaitKind.EndOfFrame;
                else if (s.Kind == WaitKind.EndOfFrame) ready = false;
                else
                {
                    try { ready = Ready(s); }
                    catch (Exception e) { Debug.LogException(e, s.Owner); Finish(s); continue; }
                }
                if (ready) Step(s);
            }
        }

        internal static void StopAllOf(MonoBehaviour owner) { Stop(owner, s => true); }
        internal static void Clear() { foreach (CoroutineState s in s_All) { s.Done = true; s.Stack.Clear(); } s_All.Clear(); }
    }

    internal static class Invokes
    {
        sealed class Entry
        {
            public MonoBehaviour Owner; public string Name; public MethodInfo Method; public float Due; public float Rate;
        }
        static readonly List<Entry> s_Entries = new List<Entry>();

        internal static void Add(MonoBehaviour owner, string name, float delay, float rate)
        {
            MethodInfo m = null;
            foreach (MethodInfo c in Messages.Candidates(owner.GetType(), name))
                if (c.GetParameters().Length == 0) { m = c; break; }
            if (m == null)
            {
                Debug.LogError("Trying to Invoke method: " + owner.GetType().Name + "." + name + " couldn't be called.");
                return;
            }
            s_Entries.Add(new Entry { Owner = owner, Name = name, Method = m, Due = Time.time + Math.Max(0f, delay), Rate = rate });
        }

        internal static void Cancel(MonoBehaviour owner, string name)
        {
            s_Entries.RemoveAll(e => e.Owner == (object)owner && (name == null || e.Name == name));
        }

        internal static bool IsInvoking(MonoBehaviour owner, string name)
        {
            return s_Entries.Exists(e => e.Owner == (object)owner && (name == null || e.Name == name));
        }

        internal static void Tick()
        {
            foreach (Entry e in s_Entries.ToArray())
            {
                if (!s_Entries.Contains(e)) continue;
                if (e.Owner.m_Destroyed) { s_Entries.Remove(e); continue; }
                if (Time.time < e.Due) continue;
                if (e.Rate > 0f) e.Due += e.Rate; else s_Entries.Remove(e);
                if (!e.Owner.gameObject.activeInHierarchy) continue;
                try { e.Method.Invoke(e.Owner, null); }
                catch (TargetInvocationException ex) { Debug.LogException(ex.InnerException ?? ex, e.Owner); }
            }
        }

        internal static void Clear() { s_Entries.Clear(); }
    }
}
