// Stand-in for UnityEngine.Rect and Bounds.
using System;

namespace UnityEngine
{
    public struct Rect : IEquatable<Rect>
    {
        float m_X, m_Y, m_Width, m_Height;
        public Rect(float x, float y, float width, float height) { m_X = x; m_Y = y; m_Width = width; m_Height = height; }
        /// <summary>
        /// x and y are internal here and no coordinate has a setter, unlike Unity, whose Rect
        /// exposes x, y, width and height as public settable properties.
        /// </summary>
        internal float x => m_X;
        internal float y => m_Y;
        public float width => m_Width;
        public float height => m_Height;
        public Vector2 position => new Vector2(m_X, m_Y);
        public Vector2 size => new Vector2(m_Width, m_Height);
        internal float xMin => Math.Min(m_X, m_X + m_Width);
        internal float xMax => Math.Max(m_X, m_X + m_Width);
        internal float yMin => Math.Min(m_Y, m_Y + m_Height);
        internal float yMax => Math.Max(m_Y, m_Y + m_Height);
        internal Vector2 center => new Vector2(m_X + m_Width / 2f, m_Y + m_Height / 2f);
        public bool Contains(Vector3 point) => point.x >= xMin && point.x < xMax && point.y >= yMin && point.y < yMax;
        public static bool operator ==(Rect lhs, Rect rhs) => lhs.Equals(rhs);
        public static bool operator !=(Rect lhs, Rect rhs) => !lhs.Equals(rhs);
        public bool Equals(Rect o) => m_X == o.m_X && m_Y == o.m_Y && m_Width == o.m_Width && m_Height == o.m_Height;
        public override bool Equals(object o) => o is Rect r && Equals(r);
        public override int GetHashCode() => HashCode.Combine(m_X, m_Y, m_Width, m_Height);
        public override string ToString() => $"(x:{m_X:F2}, y:{m_Y:F2}, width:{m_Width:F2}, height:{m_Height:F2})";
    }

    public struct Bounds
    {
        public Bounds(Vector3 center, Vector3 size) { this.center = center; extents = size * 0.5f; }
        public Vector3 center { get; set; }
        public Vector3 extents { get; set; }
        public Vector3 size { get => extents * 2f; set => extents = value * 0.5f; }
        public Vector3 min => center - extents;
        public Vector3 max => center + extents;
        public override string ToString() => $"Center: {center}, Extents: {extents}";
    }
}
