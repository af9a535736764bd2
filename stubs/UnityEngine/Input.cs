// Stand-in for UnityEngine.Input, Gyroscope and KeyCode; fed by UnityStandIn.InputHost (one touch as mouse button 0).
using System.Collections.Generic;
using UnityStandIn;

namespace UnityEngine
{
    public enum KeyCode { None = 0, Space = 32 }

    public class Gyroscope
    {
        internal Gyroscope() { }
        /// <summary>
        /// Always zero in this stub; Unity reports the device's measured rotation rate.
        /// </summary>
        public Vector3 rotationRate => Vector3.zero;
    }

    public sealed class Input
    {
        static readonly Gyroscope s_Gyro = new Gyroscope();
        internal static bool s_Held, s_Down, s_Up;
        internal static Vector3 s_Position;
        internal static readonly HashSet<KeyCode> s_KeysDown = new HashSet<KeyCode>();

        public static Vector3 mousePosition => s_Position;
        /// <summary>
        /// Only button 0 ever reports a press here; Unity also tracks the other mouse buttons.
        /// </summary>
        public static bool GetMouseButtonDown(int button) => button == 0 && s_Down;
        public static bool GetMouseButtonUp(int button) => button == 0 && s_Up;
        public static bool GetMouseButton(int button) => button == 0 && (s_Held || s_Down);
        public static bool GetKeyDown(KeyCode key) => s_KeysDown.Contains(key);
        public static Gyroscope gyro => s_Gyro;
    }
}

namespace UnityStandIn
{
    public static class InputHost
    {
        enum Kind { Down, Up, Key }
        static readonly List<(Kind kind, UnityEngine.Vector2 pos, UnityEngine.KeyCode key)> s_Queue = new List<(Kind, UnityEngine.Vector2, UnityEngine.KeyCode)>();
        static readonly List<UnityEngine.Vector2> s_TapUps = new List<UnityEngine.Vector2>();

        public static void Down(UnityEngine.Vector2 screenPos) => s_Queue.Add((Kind.Down, screenPos, default));
        public static void Up(UnityEngine.Vector2 screenPos) => s_Queue.Add((Kind.Up, screenPos, default));
        public static void Tap(UnityEngine.Vector2 screenPos) { Down(screenPos); s_TapUps.Add(screenPos); }
        public static void Key(UnityEngine.KeyCode key) => s_Queue.Add((Kind.Key, default, key));

        internal static void Reset()
        {
            s_Queue.Clear(); s_TapUps.Clear();
            UnityEngine.Input.s_Held = UnityEngine.Input.s_Down = UnityEngine.Input.s_Up = false;
            UnityEngine.Input.s_Position = UnityEngine.Vector3.zero;
            UnityEngine.Input.s_KeysDown.Clear();
        }

        // Applies what was injected since the last frame; a tap's release is held back to the frame after its press.
        internal static void BeginFrame()
        {
            UnityEngine.Input.s_Down = UnityEngine.Input.s_Up = false;
            UnityEngine.Input.s_KeysDown.Clear();
            var batch = s_Queue.ToArray();
            s_Queue.Clear();
            foreach (var (kind, pos, key) in batch)
            {
                if (kind == Kind.Key) { UnityEngine.Input.s_KeysDown.Add(key); continue; }
                UnityEngine.Input.s_Position = new UnityEngine.Vector3(pos.x, pos.y, 0f);
                if (kind == Kind.Down) { UnityEngine.Input.s_Down = true; UnityEngine.Input.s_Held = true; }
                else { UnityEngine.Input.s_Up = true; UnityEngine.Input.s_Held = false; }
            }
            foreach (var p in s_TapUps) s_Queue.Add((Kind.Up, p, default));
            s_TapUps.Clear();
        }
    }
}
