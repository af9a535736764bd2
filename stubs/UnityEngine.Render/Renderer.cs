// Stand-in for UnityEngine.Renderer and its kinds (SpriteRenderer, LineRenderer, TrailRenderer,
// ParticleSystemRenderer), MaterialPropertyBlock, SortingLayer, SpriteMaskInteraction and
// MotionVectorGenerationMode: they hold state and draw nothing; bounds come from the transform and sprite.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum SpriteMaskInteraction { None = 0, VisibleInsideMask = 1, VisibleOutsideMask = 2 }

    public enum MotionVectorGenerationMode { Camera = 0, Object = 1, ForceNoMotion = 2 }

    /// <summary>
    /// Empty here, unlike Unity's SortingLayer, which has members such as id, name and value.
    /// </summary>
    public struct SortingLayer { }

    public sealed class MaterialPropertyBlock
    {
        internal readonly Dictionary<int, float> Floats = new Dictionary<int, float>();
        public void SetFloat(int nameID, float value) => Floats[nameID] = value;
        public float GetFloat(int nameID) => Floats.TryGetValue(nameID, out float v) ? v : 0f;
    }

    public class Renderer : Component
    {
        public bool enabled { get; set; } = true;
        public Material material { get; set; }
        public string sortingLayerName { get; set; } = "Default";
        public MotionVectorGenerationMode motionVectorGenerationMode { get; set; }
        [NonSerialized] readonly MaterialPropertyBlock m_Block = new MaterialPropertyBlock();

        // World bounds: a point at the transform unless the kind of renderer knows its extent.
        public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);

        public void GetPropertyBlock(MaterialPropertyBlock dest)
        {
            dest.Floats.Clear();
            foreach (var p in m_Block.Floats) dest.Floats[p.Key] = p.Value;
        }

        public void SetPropertyBlock(MaterialPropertyBlock properties)
        {
            m_Block.Floats.Clear();
            if (properties != null) foreach (var p in properties.Floats) m_Block.Floats[p.Key] = p.Value;
        }
    }

    public sealed class SpriteRenderer : Renderer
    {
        public Color color { get; set; } = Color.white;
        public Sprite sprite { get; set; }
        public SpriteMaskInteraction maskInteraction { get; set; }

        // The sprite's rectangle placed by the transform (scale, rotation, position), as a world box.
        public override Bounds bounds
        {
            get
            {
                Transform t = transform;
                if (sprite == null) return new Bounds(t.position, Vector3.zero);
                Bounds local = sprite.bounds;
                Vector3 min = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue), max = -min;
                for (int i = 0; i < 4; i++)
                {
                    Vector3 corner = local.center + new Vector3(i % 2 == 0 ? local.extents.x : -local.extents.x, i < 2 ? local.extents.y : -local.extents.y, 0f);
                    Vector3 w = t.position + t.rotation * Vector3.Scale(corner, t.lossyScale);
                    min = new Vector3(Math.Min(min.x, w.x), Math.Min(min.y, w.y), Math.Min(min.z, w.z));
                    max = new Vector3(Math.Max(max.x, w.x), Math.Max(max.y, w.y), Math.Max(max.z, w.z));
                }
                return new Bounds((min + max) * 0.5f, max - min);
            }
        }
    }

    public sealed class LineRenderer : Renderer
    {
        // Replaced, never written in place, so a copy made by Instantiate never shares it.
        Vector3[] m_Positions = new Vector3[0];

        public int positionCount
        {
            get => m_Positions.Length;
            set { var a = new Vector3[Math.Max(0, value)]; Array.Copy(m_Positions, a, Math.Min(a.Length, m_Positions.Length)); m_Positions = a; }
        }

        public void SetPosition(int index, Vector3 position) { var a = (Vector3[])m_Positions.Clone(); a[index] = position; m_Positions = a; }

        public void SetPositions(Vector3[] positions)
        {
            var a = (Vector3[])m_Positions.Clone();
            Array.Copy(positions, a, Math.Min(positions.Length, a.Length));
            m_Positions = a;
        }

        public int GetPositions(Vector3[] positions)
        {
            int n = Math.Min(positions.Length, m_Positions.Length);
            Array.Copy(m_Positions, positions, n);
            return n;
        }
    }

    public sealed class TrailRenderer : Renderer
    {
        public Gradient colorGradient { get; set; }
        public float startWidth { get; set; } = 1f;
        public float endWidth { get; set; } = 1f;
        public float time { get; set; } = 5f;
        /// <summary>
        /// Does nothing here, since no trail points are kept; in Unity, Clear removes all the
        /// points of the trail.
        /// </summary>
        public void Clear() { }
    }

    public class ParticleSystemRenderer : Renderer { }
}
