// Stand-in for the Unity engine (plain replacement; Unity cannot run here).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool m_awoken, m_started, m_inEffect;

        public void Invoke(string methodName, float time) =>
            Engine.s_invokes.Add(new Engine.Invocation { mb = this, name = methodName, due = Time.time + time });
        public void CancelInvoke(string methodName) => Engine.s_invokes.RemoveAll(i => i.mb == (object)this && i.name == methodName);

        public Coroutine StartCoroutine(IEnumerator routine) => Begin(routine);
        public Coroutine StartCoroutine(string methodName)
        {
            // A name with no parameterless instance method leaves m null, so the next line throws
            // NullReferenceException; Unity logs an error instead.
            var m = GetType().GetMethod(methodName, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            return Begin((IEnumerator)m.Invoke(this, null));
        }
        Coroutine Begin(IEnumerator routine)
        {
            if (!m_go.Live)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                return null;
            }
            var c = new Coroutine { m_owner = this };
            c.m_stack.Push(routine);
            Engine.s_routines.Add(c);
            c.Step();
            return c;
        }

        public void StopAllCoroutines() { foreach (var c in Engine.s_routines.ToArray()) if (c.m_owner == (object)this) c.Stop(); }
    }

    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour m_owner;
        internal readonly Stack<IEnumerator> m_stack = new Stack<IEnumerator>();
        internal object m_wait;
        internal int m_frame;
        internal double m_due;
        internal bool m_done;

        internal Coroutine() { }

        internal void Stop() { m_done = true; Engine.s_routines.Remove(this); }

        // Runs to the next yield; a yielded IEnumerator runs as a nested coroutine.
        internal void Step()
        {
            while (!m_done)
            {
                if (m_stack.Count == 0)
                {
                    Stop();
                    foreach (var p in Engine.s_routines.ToArray()) if (p.m_wait == this) p.Step();
                    return;
                }
                var e = m_stack.Peek();
                bool more;
                try { more = e.MoveNext(); }
                catch (Exception ex) { Debug.LogError(ex); Stop(); return; }
                if (!more) { m_stack.Pop(); continue; }
                if (e.Current is IEnumerator sub) { m_stack.Push(sub); continue; }
                m_wait = e.Current;
                m_frame = Time.frameCount;
                if (m_wait is WaitForSeconds w) m_due = Time.time + w.m_seconds;
                return;
            }
        }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_seconds;
        public WaitForSeconds(float seconds) { m_seconds = seconds; }
    }
    public sealed class WaitForFixedUpdate : YieldInstruction { }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
}
