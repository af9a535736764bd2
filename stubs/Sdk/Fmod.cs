// Stand-in for the FMOD Studio 1.x Unity integration (namespaces FMOD, FMOD.Studio, FMODUnity): no sound;
// every event played, started, stopped, released or given a parameter value is printed and kept in
// UnityStandIn.SdkHost.Sounds, and started instances are tracked until stopped; a released instance goes
// once it is stopped, as FMOD destroys it when it stops; MuteAllEvents keeps whether everything is muted
// (UnityStandIn.SdkHost.SoundMuted).
using System.Collections.Generic;
using UnityEngine;
using UnityStandIn;

namespace FMOD
{
    public enum RESULT
    {
        OK = 0,
        ERR_INVALID_HANDLE,
    }
}

namespace FMOD.Studio
{
    public enum STOP_MODE
    {
        ALLOWFADEOUT,
        IMMEDIATE,
    }

    /// <summary>A handle to an event instance; the default handle is invalid, as in FMOD.</summary>
    public struct EventInstance
    {
        sealed class State
        {
            public string Path;
            public bool Playing;
            public bool Released;
            public readonly Dictionary<string, float> Parameters = new Dictionary<string, float>();
        }

        static readonly Dictionary<int, State> s_Instances = new Dictionary<int, State>();
        static int s_NextHandle;

        readonly int m_Handle;

        EventInstance(int handle) { m_Handle = handle; }

        internal static EventInstance Create(string path)
        {
            int handle = ++s_NextHandle;
            s_Instances[handle] = new State { Path = path };
            Record(new SoundCall(handle, "Create", path));
            return new EventInstance(handle);
        }

        public bool isValid() => m_Handle != 0 && s_Instances.ContainsKey(m_Handle);

        public RESULT start()
        {
            if (!s_Instances.TryGetValue(m_Handle, out var s)) return RESULT.ERR_INVALID_HANDLE;
            s.Playing = true;
            Record(new SoundCall(m_Handle, "Start", s.Path));
            return RESULT.OK;
        }

        public RESULT stop(STOP_MODE mode)
        {
            if (!s_Instances.TryGetValue(m_Handle, out var s)) return RESULT.ERR_INVALID_HANDLE;
            s.Playing = false;
            Record(new SoundCall(m_Handle, "Stop", s.Path, StopMode: mode.ToString()));
            if (s.Released) s_Instances.Remove(m_Handle);
            return RESULT.OK;
        }

        /// <summary>Marks the instance for release: it is destroyed (its handle invalid) once it is not playing.</summary>
        public RESULT release()
        {
            if (!s_Instances.TryGetValue(m_Handle, out var s)) return RESULT.ERR_INVALID_HANDLE;
            s.Released = true;
            Record(new SoundCall(m_Handle, "Release", s.Path));
            if (!s.Playing) s_Instances.Remove(m_Handle);
            return RESULT.OK;
        }

        public RESULT setParameterValue(string name, float value)
        {
            if (!s_Instances.TryGetValue(m_Handle, out var s)) return RESULT.ERR_INVALID_HANDLE;
            s.Parameters[name] = value;
            Record(new SoundCall(m_Handle, "SetParameter", s.Path, name, value));
            return RESULT.OK;
        }

        internal static void Record(SoundCall call)
        {
            SdkHost.Sounds.Add(call);
            Debug.Log("[FMOD] " + call);
        }

        internal static IReadOnlyList<string> PlayingPaths()
        {
            var list = new List<string>();
            var handles = new List<int>(s_Instances.Keys);
            handles.Sort();
            foreach (int h in handles)
                if (s_Instances[h].Playing) list.Add(s_Instances[h].Path);
            return list;
        }

        internal static void ResetAll() => s_Instances.Clear();
    }
}

namespace FMODUnity
{
    public class RuntimeManager : MonoBehaviour
    {
        public static void PlayOneShot(string path, Vector3 position = default)
        {
            FMOD.Studio.EventInstance.Record(new SoundCall(0, "PlayOneShot", path, Position: position));
        }

        public static FMOD.Studio.EventInstance CreateInstance(string path) => FMOD.Studio.EventInstance.Create(path);

        internal static bool s_Muted;

        /// <summary>Mutes (or unmutes) every event at once; events still play, unheard.</summary>
        public static void MuteAllEvents(bool muted)
        {
            s_Muted = muted;
            FMOD.Studio.EventInstance.Record(new SoundCall(0, "MuteAllEvents", null, Value: muted ? 1f : 0f));
        }
    }

    /// <summary>Marks a string field as holding an FMOD event path (an inspector hint).</summary>
    public class EventRefAttribute : PropertyAttribute
    {
    }
}
