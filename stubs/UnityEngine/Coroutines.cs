// Stand-in for UnityEngine (Unity engine): coroutines and yield instructions (WaitForSeconds, WaitForSecondsRealtime).
// The first step runs in StartCoroutine; the player loop resumes them once a frame.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    /// <summary>A running coroutine; yield it to wait until it finishes.</summary>
    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour m_Owner;
        internal IEnumerator m_Root;
        internal string m_MethodName;
        internal readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
        internal bool m_Done;

        // What the coroutine waits for, and the frame in which it started waiting.
        internal object m_Wait;
        internal int m_WaitFrame;
        internal double m_WaitStartTime;

        internal Coroutine() { }
    }

    /// <summary>Waits the given seconds of scaled game time.</summary>
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float m_Seconds;

        public WaitForSeconds(float seconds)
        {
            m_Seconds = seconds;
        }
    }

    /// <summary>A yield instruction that waits while keepWaiting is true.</summary>
    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }

        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public virtual void Reset() { }

        /// <summary>Called by the coroutine runner when a coroutine starts waiting on this.</summary>
        internal virtual void OnYielded() { }
    }

    /// <summary>Waits the given seconds of unscaled (real) time.</summary>
    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        double m_WaitUntil = -1;

        public float waitTime { get; set; }

        public WaitForSecondsRealtime(float time)
        {
            waitTime = time;
        }

        internal override void OnYielded()
        {
            m_WaitUntil = Time.s_Realtime + waitTime;
        }

        public override bool keepWaiting
        {
            get
            {
                if (m_WaitUntil < 0)
                    m_WaitUntil = Time.s_Realtime + waitTime;
                bool wait = Time.s_Realtime < m_WaitUntil;
                if (!wait)
                    m_WaitUntil = -1;
                return wait;
            }
        }

        public override void Reset() { m_WaitUntil = -1; }
    }

    /// <summary>Steps coroutines: the first step at StartCoroutine, later steps in the player loop.</summary>
    internal static class CoroutineRunner
    {
        internal static readonly List<Coroutine> s_Running = new List<Coroutine>();

        public static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (owner.m_Destroyed || owner.m_GameObject == null || !owner.m_GameObject.activeInHierarchy)
            {
                string goName = owner.m_GameObject != null ? owner.m_GameObject.name : "";
                Debug.LogError("Coroutine couldn't be started because the the game object '" + goName + "' is inactive!");
                return null;
            }
            var co = new Coroutine { m_Owner = owner, m_Root = routine, m_MethodName = methodName };
            co.m_Stack.Push(routine);
            owner.m_Coroutines.Add(co);
            s_Running.Add(co);
            Advance(co);
            return co;
        }

        public static void Stop(Coroutine co)
        {
            if (co.m_Done)
                return;
            co.m_Done = true;
            co.m_Owner?.m_Coroutines.Remove(co);
        }

        /// <summary>Runs the coroutine until it yields something to wait for, or ends.</summary>
        static void Advance(Coroutine co)
        {
            while (!co.m_Done)
            {
                IEnumerator top = co.m_Stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    Stop(co);
                    return;
                }
                if (co.m_Done)
                    return;
                if (!moved)
                {
                    co.m_Stack.Pop();
                    if (co.m_Stack.Count == 0)
                    {
                        Stop(co);
                        return;
                    }
                    continue; // the enclosing enumerator goes on at once
                }
                object yielded = top.Current;
                if (yielded is IEnumerator nested && !(yielded is CustomYieldInstruction))
                {
                    co.m_Stack.Push(nested);
                    continue;
                }
                co.m_Wait = yielded;
                co.m_WaitFrame = Time.frameCount;
                co.m_WaitStartTime = Time.s_Time;
                if (yielded is CustomYieldInstruction custom)
                    custom.OnYielded();
                return;
            }
        }

        static bool IsReady(Coroutine co)
        {
            bool nextFrame = Time.frameCount > co.m_WaitFrame;
            switch (co.m_Wait)
            {
                case WaitForSeconds w:
                    return nextFrame && Time.s_Time >= co.m_WaitStartTime + w.m_Seconds;
                case CustomYieldInstruction c:
                    return nextFrame && !c.keepWaiting;
                case AsyncOperation op:
                    return op.isDone;
                case Coroutine other:
                    return other.m_Done;
                default:
                    return nextFrame;
            }
        }

        /// <summary>Resumes every coroutine whose wait is over (called once a frame).</summary>
        public static void ResumeAll()
        {
            foreach (Coroutine co in s_Running.ToArray())
            {
                if (co.m_Done)
                    continue;
                MonoBehaviour owner = co.m_Owner;
                if (owner == null || owner.m_GameObject == null || !owner.m_GameObject.activeInHierarchy)
                {
                    Stop(co);
                    continue;
                }
                if (IsReady(co))
                    Advance(co);
            }
            s_Running.RemoveAll(c => c.m_Done);
        }

        public static void Clear()
        {
            foreach (Coroutine co in s_Running)
                co.m_Done = true;
            s_Running.Clear();
        }
    }
}
