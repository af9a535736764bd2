// Stand-in scheduler for coroutines (every yield form) and Invoke/InvokeRepeating.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

namespace UnityStandIn
{
    internal static class Coroutines
    {
        internal const int WaitFrame = 0, WaitScaled = 1, WaitEndOfFrame = 2, WaitCoroutine = 3, WaitAsync = 4;
        static readonly List<Coroutine> s_Running = new List<Coroutine>();
        static bool s_InEndOfFrame;

        internal static void Reset() { foreach (var c in s_Running) c.m_Done = true; s_Running.Clear(); s_InEndOfFrame = false; }

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            if (!Object.IsLive(owner)) return null;
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError($"Coroutine couldn't be started because the the game object '{owner.name}' is inactive!");
                return null;
            }
            var c = new Coroutine { m_Owner = owner };
            c.m_Stack.Push(routine);
            s_Running.Add(c);
            Advance(c);
            return c;
        }

        internal static void Stop(Coroutine c) { if (c != null) c.m_Done = true; }

        internal static void StopAll(MonoBehaviour owner)
        {
            foreach (var c in s_Running) if (c.m_Owner == (object)owner) c.m_Done = true;
        }

        // Runs the coroutine until its next wait (or its end).
        static void Advance(Coroutine c)
        {
            while (!c.m_Done)
            {
                if (c.m_Stack.Count == 0) { Finish(c); return; }
                IEnumerator e = c.m_Stack.Peek();
                bool more;
                try { more = e.MoveNext(); }
                catch (Exception ex) { Debug.LogException(ex); c.m_Done = true; return; }
                if (c.m_Done) return;
                if (!more) { c.m_Stack.Pop(); continue; }
                object y = e.Current;
                c.m_WaitOn = null;
                switch (y)
                {
                    case WaitForSeconds w:
                        c.m_Wait = WaitScaled; c.m_WaitUntil = Time.time + w.m_Seconds; c.m_ResumeFrame = Time.frameCount + 1; return;
                    case WaitForEndOfFrame _:
                        c.m_Wait = WaitEndOfFrame; c.m_ResumeFrame = s_InEndOfFrame ? Time.frameCount + 1 : Time.frameCount; return;
                    case Coroutine other:
                        if (other.m_Done) continue;
                        c.m_Wait = WaitCoroutine; c.m_WaitOn = other; return;
                    case AsyncOperation op:
                        if (op.isDone) continue;
                        c.m_Wait = WaitAsync; c.m_WaitOn = op; return;
                    case IEnumerator nested:
                        c.m_Stack.Push(nested); continue;
                    default:
                        c.m_Wait = WaitFrame; c.m_ResumeFrame = Time.frameCount + 1; return;
                }
            }
        }

        static void Finish(Coroutine c)
        {
            c.m_Done = true;
            foreach (var w in s_Running.ToArray())
                if (!w.m_Done && w.m_Wait == WaitCoroutine && w.m_WaitOn == c) Advance(w);
        }

        static bool Ready(Coroutine c, bool endOfFrame)
        {
            if (endOfFrame) return c.m_Wait == WaitEndOfFrame && Time.frameCount >= c.m_ResumeFrame;
            switch (c.m_Wait)
            {
                case WaitFrame: return Time.frameCount >= c.m_ResumeFrame;
                case WaitScaled: return Time.frameCount >= c.m_ResumeFrame && Time.time >= c.m_WaitUntil;
                case WaitAsync: return ((AsyncOperation)c.m_WaitOn).isDone;
                default: return false;
            }
        }

        // One scheduler pass: after Update (endOfFrame false) or after rendering (true).
        internal static void Run(bool endOfFrame)
        {
            s_InEndOfFrame = endOfFrame;
            try
            {
                foreach (var c in s_Running.ToArray())
                {
                    if (c.m_Done) continue;
                    if (!Object.IsLive(c.m_Owner)) { c.m_Done = true; continue; }
                    if (Ready(c, endOfFrame)) Advance(c);
                }
            }
            finally { s_InEndOfFrame = false; }
            s_Running.RemoveAll(c => c.m_Done);
        }
    }

    internal static class Invokes
    {
        sealed class Entry { public MonoBehaviour owner; public string method; public float due, repeat; public bool cancelled; }
        static readonly List<Entry> s_Entries = new List<Entry>();

        internal static void Reset() => s_Entries.Clear();

        internal static void Add(MonoBehaviour owner, string method, float time, float repeatRate)
        {
            s_Entries.Add(new Entry { owner = owner, method = method, due = Time.time + time, repeat = repeatRate });
        }

        internal static void Cancel(MonoBehaviour owner, string method)
        {
            foreach (var e in s_Entries)
                if (e.owner == (object)owner && (method == null || e.method == method)) e.cancelled = true;
        }

        // Fires due calls by scaled time; calls wait while their object is inactive.
        internal static void Run()
        {
            foreach (var e in s_Entries.ToArray())
            {
                if (e.cancelled) continue;
                if (!Object.IsLive(e.owner)) { e.cancelled = true; continue; }
                if (Time.time < e.due || !e.owner.gameObject.activeInHierarchy) continue;
                if (e.repeat > 0f) { e.due += e.repeat; if (e.due <= Time.time) e.due = Time.time + e.repeat; } else e.cancelled = true;
                if (!Messages.Has(e.owner.GetType(), e.method))
                    Debug.LogError($"Trying to Invoke method: {e.owner.GetType().Name}.{e.method} couldn't be called.");
                else Messages.Call(e.owner, e.method);
            }
            s_Entries.RemoveAll(e => e.cancelled);
        }
    }
}
