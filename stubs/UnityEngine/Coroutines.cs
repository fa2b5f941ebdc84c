// Stand-in for Unity's coroutine types (Unity engine core): Coroutine, YieldInstruction, WaitForSeconds, WaitUntil.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_seconds;
        public WaitForSeconds(float seconds) { m_seconds = seconds; }
    }

    // Custom yields are enumerators: the coroutine waits while MoveNext (keepWaiting) is true.
    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public void Reset() { }
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> m_predicate;
        public WaitUntil(Func<bool> predicate) { m_predicate = predicate; }
        public override bool keepWaiting => !m_predicate();
    }

    // A running coroutine: a stack of enumerators (nested IEnumerator yields run inside it) and what it waits for.
    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour m_owner;
        internal readonly Stack<IEnumerator> m_stack = new();
        internal bool m_done;
        internal int m_frame;
        double m_resumeAt = -1;
        Coroutine m_waitFor;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine) { m_owner = owner; m_stack.Push(routine); }

        internal bool Ready()
        {
            if (m_done || m_frame == Engine.s_frame) return false;
            if (m_waitFor != null) { if (!m_waitFor.m_done) return false; m_waitFor = null; }
            if (m_resumeAt >= 0) { if (Engine.s_time < m_resumeAt - 1e-6) return false; m_resumeAt = -1; }
            return true;
        }

        // Runs the coroutine up to its next yield.
        internal void Advance()
        {
            m_frame = Engine.s_frame;
            while (!m_done)
            {
                var top = m_stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e) { Stop(); Debug.LogException(e); return; }
                if (m_done) return;
                if (!moved) { m_stack.Pop(); if (m_stack.Count == 0) { Stop(); return; } continue; }
                switch (top.Current)
                {
                    case WaitForSeconds w: m_resumeAt = Engine.s_time + w.m_seconds; return;
                    case Coroutine c: m_waitFor = c; return;
                    case IEnumerator e: m_stack.Push(e); continue;
                    // Unity also waits out WaitForEndOfFrame, WaitForFixedUpdate and
                    // AsyncOperation yields; here each of them resumes on the next frame.
                    default: return; // null or anything else: the next frame
                }
            }
        }

        internal void Stop() { m_done = true; m_owner.m_coroutines.Remove(this); }
    }
}
