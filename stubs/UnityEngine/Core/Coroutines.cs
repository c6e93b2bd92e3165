// Stand-in for the Unity engine's coroutines and yield instructions (no Unity here): Coroutine, WaitForSeconds(Realtime),
// WaitForEndOfFrame, WaitUntil/WaitWhile, CustomYieldInstruction and AsyncOperation, resumed by EngineLoop's frames.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_Seconds;
        public WaitForSeconds(float seconds) { m_Seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public virtual void Reset() { }
    }

    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        float m_WaitUntilTime = -1f;

        public WaitForSecondsRealtime(float time) { waitTime = time; }

        public float waitTime { get; set; }

        public override bool keepWaiting
        {
            get
            {
                if (m_WaitUntilTime < 0f)
                    m_WaitUntilTime = Time.realtimeSinceStartup + waitTime;
                bool wait = Time.realtimeSinceStartup < m_WaitUntilTime;
                if (!wait)
                    m_WaitUntilTime = -1f;
                return wait;
            }
        }

        public override void Reset() { m_WaitUntilTime = -1f; }
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> m_Predicate;
        public WaitUntil(Func<bool> predicate) { m_Predicate = predicate; }
        public override bool keepWaiting { get { return !m_Predicate(); } }
    }

    /// <summary>
    /// A running coroutine: a stack of enumerators (nested IEnumerators run inside their parent) and what it waits for.
    /// </summary>
    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour m_Owner;
        internal IEnumerator m_Routine;
        internal string m_MethodName;
        internal readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
        internal object m_Wait;
        internal int m_WaitFrame;
        internal float m_WaitUntilTime;
        internal bool m_Done;
        internal List<Coroutine> m_Waiters;

        internal Coroutine() { }
    }

    /// <summary>
    /// A background operation (scene load, web request...). isDone turns true when it ends; completed is raised then,
    /// or at once for a handler added after the end.
    /// </summary>
    public class AsyncOperation : YieldInstruction
    {
        bool m_IsDone;
        Action<AsyncOperation> m_Completed;

        public virtual bool isDone { get { return m_IsDone; } }
        public virtual float progress { get; internal set; }
        public bool allowSceneActivation { get; set; } = true;

        public event Action<AsyncOperation> completed
        {
            add
            {
                if (m_IsDone)
                    EngineLoop.Call(value, this);
                else
                    m_Completed += value;
            }
            remove { m_Completed -= value; }
        }

        internal void SetDone()
        {
            if (m_IsDone)
                return;
            m_IsDone = true;
            progress = 1f;
            Action<AsyncOperation> handlers = m_Completed;
            m_Completed = null;
            if (handlers != null)
                foreach (Action<AsyncOperation> handler in handlers.GetInvocationList())
                    EngineLoop.Call(handler, this);
        }
    }

    static class CoroutineScheduler
    {
        static readonly List<Coroutine> s_Running = new List<Coroutine>();

        public static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            var co = new Coroutine { m_Owner = owner, m_Routine = routine, m_MethodName = methodName };
            co.m_Stack.Push(routine);
            s_Running.Add(co);
            Step(co);
            return co;
        }

        // Runs the coroutine until it waits for something or ends.
        static void Step(Coroutine co)
        {
            co.m_Wait = null;
            while (!co.m_Done)
            {
                if (co.m_Stack.Count == 0)
                {
                    Finish(co);
                    return;
                }
                IEnumerator top = co.m_Stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e, co.m_Owner);
                    Finish(co);
                    return;
                }
                if (co.m_Done)
                    return;
                if (!moved)
                {
                    co.m_Stack.Pop();
                    continue;
                }

                object current = top.Current;
                if (current is IEnumerator nested)
                {
                    co.m_Stack.Push(nested);
                    continue;
                }
                if (current is Coroutine other)
                {
                    if (other.m_Done || ReferenceEquals(other, co))
                        continue;
                    (other.m_Waiters ?? (other.m_Waiters = new List<Coroutine>())).Add(co);
                    co.m_Wait = other;
                    return;
                }
                if (current is AsyncOperation operation && operation.isDone)
                    continue;

                co.m_Wait = current;
                co.m_WaitFrame = Time.frameCount;
                if (current is WaitForSeconds seconds)
                    co.m_WaitUntilTime = Time.time + seconds.m_Seconds;
                return;
            }
        }

        static void Finish(Coroutine co)
        {
            co.m_Done = true;
            co.m_Stack.Clear();
            s_Running.Remove(co);
            List<Coroutine> waiters = co.m_Waiters;
            co.m_Waiters = null;
            if (waiters != null)
                foreach (Coroutine waiter in waiters)
                    if (!waiter.m_Done && ReferenceEquals(waiter.m_Wait, co))
                        Step(waiter);
        }

        static void Kill(Coroutine co)
        {
            co.m_Done = true;
            co.m_Stack.Clear();
            s_Running.Remove(co);
        }

        /// <summary>Resumes the coroutines whose wait is over (after Update).</summary>
        public static void RunUpdatePhase()
        {
            foreach (Coroutine co in s_Running.ToArray())
            {
                if (co.m_Done)
                    continue;
                object wait = co.m_Wait;
                bool resume;
                if (wait is WaitForEndOfFrame || wait is Coroutine)
                    resume = false;
                else if (wait is WaitForSeconds)
                    resume = Time.frameCount > co.m_WaitFrame && Time.time >= co.m_WaitUntilTime;
                else if (wait is AsyncOperation operation)
                    resume = operation.isDone;
                else
                    resume = Time.frameCount > co.m_WaitFrame;
                if (resume)
                    Step(co);
            }
        }

        /// <summary>Resumes the coroutines waiting for the end of the frame.</summary>
        public static void RunEndOfFramePhase()
        {
            foreach (Coroutine co in s_Running.ToArray())
                if (!co.m_Done && co.m_Wait is WaitForEndOfFrame)
                    Step(co);
        }

        public static void Stop(MonoBehaviour owner, Coroutine routine)
        {
            if (routine != null && ReferenceEquals(routine.m_Owner, owner))
                Kill(routine);
        }

        public static void Stop(MonoBehaviour owner, IEnumerator routine)
        {
            foreach (Coroutine co in s_Running.ToArray())
                if (ReferenceEquals(co.m_Owner, owner) && ReferenceEquals(co.m_Routine, routine))
                    Kill(co);
        }

        public static void Stop(MonoBehaviour owner, string methodName)
        {
            foreach (Coroutine co in s_Running.ToArray())
                if (ReferenceEquals(co.m_Owner, owner) && co.m_MethodName == methodName)
                    Kill(co);
        }

        public static void StopAll(MonoBehaviour owner)
        {
            foreach (Coroutine co in s_Running.ToArray())
                if (ReferenceEquals(co.m_Owner, owner))
                    Kill(co);
        }

        public static void Clear()
        {
            foreach (Coroutine co in s_Running.ToArray())
                Kill(co);
        }
    }
}
