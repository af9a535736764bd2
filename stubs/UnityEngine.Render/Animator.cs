// Stand-in for UnityEngine.Animator and AnimatorUpdateMode: no clips or state machine; it keeps the
// parameters the scripts set, so tests can read them (GetBool, FiredTriggers). In place of the clips'
// animation events, a prefab builder registers what a trigger's clip calls and when (AddEvent).
using System;
using System.Collections.Generic;
using UnityStandIn;

namespace UnityEngine
{
    public enum AnimatorUpdateMode { Normal = 0, AnimatePhysics = 1, UnscaledTime = 2 }

    public class Animator : Behaviour
    {
        public AnimatorUpdateMode updateMode { get; set; }
        [NonSerialized] readonly Dictionary<int, bool> m_Bools = new Dictionary<int, bool>();

        // Stand-in read-back: every trigger set, in order.
        [NonSerialized] public List<string> FiredTriggers = new List<string>();

        // The clips' events: (trigger, seconds into the clip, method sent to this object's behaviours).
        List<(string trigger, float time, string method)> m_Events = new List<(string, float, string)>();

        sealed class Pending { public Animator animator; public string method; public float left; }
        static readonly List<Pending> s_Pending = new List<Pending>();

        public void SetTrigger(string name)
        {
            FiredTriggers.Add(name);
            foreach (var e in m_Events)
                if (e.trigger == name) s_Pending.Add(new Pending { animator = this, method = e.method, left = e.time });
        }

        public void SetBool(int id, bool value) => m_Bools[id] = value;
        public bool GetBool(int id) => m_Bools.TryGetValue(id, out bool v) && v;
        public bool GetBool(string name) => GetBool(StringToHash(name));

        public static int StringToHash(string name) => (int)UnityStandIn.Crc32.Compute(System.Text.Encoding.UTF8.GetBytes(name));

        /// <summary>Stand-in for a clip's animation event: once the trigger is set, the method is sent to
        /// this object's behaviours after that many seconds of the animator's time (scaled or unscaled, by its update mode).</summary>
        public void AddEvent(string trigger, float time, string method) => m_Events.Add((trigger, time, method));

        internal static void ResetEvents() => s_Pending.Clear();

        // Each frame, after Update: the clips play on while their animator is enabled and active, and raise their due events.
        internal static void RunEvents()
        {
            foreach (var p in s_Pending.ToArray())
            {
                Animator a = p.animator;
                if (!Object.IsLive(a)) { s_Pending.Remove(p); continue; }
                if (!a.isActiveAndEnabled) continue;
                p.left -= a.updateMode == AnimatorUpdateMode.UnscaledTime ? Time.unscaledDeltaTime : Time.deltaTime;
                if (p.left > 0f) continue;
                s_Pending.Remove(p);
                Messages.Send(a.gameObject, p.method);
            }
        }
    }
}
