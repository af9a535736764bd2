// Stand-in for UnityEngine.Animator and AnimatorUpdateMode: no clips or state machine; it keeps the
// parameters the scripts set, so tests can read them (GetBool, FiredTriggers).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum AnimatorUpdateMode { Normal = 0, AnimatePhysics = 1, UnscaledTime = 2 }

    public class Animator : Behaviour
    {
        public AnimatorUpdateMode updateMode { get; set; }
        [NonSerialized] readonly Dictionary<int, bool> m_Bools = new Dictionary<int, bool>();

        // Stand-in read-back: every trigger set, in order.
        [NonSerialized] public List<string> FiredTriggers = new List<string>();

        public void SetTrigger(string name) => FiredTriggers.Add(name);
        public void SetBool(int id, bool value) => m_Bools[id] = value;
        public bool GetBool(int id) => m_Bools.TryGetValue(id, out bool v) && v;
        public bool GetBool(string name) => GetBool(StringToHash(name));

        public static int StringToHash(string name) => (int)UnityStandIn.Crc32.Compute(System.Text.Encoding.UTF8.GetBytes(name));
    }
}
