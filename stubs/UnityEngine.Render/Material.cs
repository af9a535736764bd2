// Stand-in for UnityEngine.Material and Shader: property ids and values are kept; nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Material : Object
    {
        readonly Dictionary<string, Vector2> m_Offsets = new Dictionary<string, Vector2>();

        public Material(Shader shader) { }
        public void SetTextureOffset(string name, Vector2 value) => m_Offsets[name] = value;
        public Vector2 GetTextureOffset(string name) => m_Offsets.TryGetValue(name, out Vector2 v) ? v : Vector2.zero;
    }

    public sealed class Shader : Object
    {
        static readonly Dictionary<string, int> s_Ids = new Dictionary<string, int>();
        static readonly Dictionary<int, Vector4> s_Vectors = new Dictionary<int, Vector4>();
        static readonly Dictionary<int, float> s_Floats = new Dictionary<int, float>();

        Shader() { }

        public static int PropertyToID(string name)
        {
            // Ids count up from 1 in the order names are first asked for, so "a" then "b" give 1
            // and 2, unlike Unity, which assigns its own.
            if (!s_Ids.TryGetValue(name, out int id)) s_Ids[name] = id = s_Ids.Count + 1;
            return id;
        }

        public static void SetGlobalVector(int nameID, Vector4 value) => s_Vectors[nameID] = value;
        public static void SetGlobalFloat(int nameID, float value) => s_Floats[nameID] = value;
        public static Vector4 GetGlobalVector(int nameID) => s_Vectors.TryGetValue(nameID, out Vector4 v) ? v : default;
        public static float GetGlobalFloat(int nameID) => s_Floats.TryGetValue(nameID, out float v) ? v : 0f;
    }
}
