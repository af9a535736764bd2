// Stand-in for UnityEngine.Collider2D, CircleCollider2D and BoxCollider2D: shapes placed by their
// transform (position, z rotation, lossy scale) that the stand-in physics tests for overlap and casts.
using System;

namespace UnityEngine
{
    public class Collider2D : Behaviour
    {
        static int s_NextId;
        [NonSerialized] internal readonly int StandInId = ++s_NextId;

        public bool isTrigger { get; set; }
        public Vector2 offset { get; set; }

        // The nearest Rigidbody2D on this object or a parent.
        public Rigidbody2D attachedRigidbody => GetComponentInParent<Rigidbody2D>();

        internal virtual bool StandInShape(out Shape2D shape) { shape = default; return false; }

        // World centre of the offset, and the transform's axes and scale in the plane.
        internal void StandInFrame(out Vector2 centre, out Vector2 axisX, out Vector2 axisY, out Vector2 scale)
        {
            Transform t = transform;
            Vector3 s = t.lossyScale;
            scale = new Vector2(Math.Abs(s.x), Math.Abs(s.y));
            float a = t.rotation.eulerAngles.z * Mathf.Deg2Rad;
            axisX = new Vector2((float)Math.Cos(a), (float)Math.Sin(a));
            axisY = new Vector2(-axisX.y, axisX.x);
            Vector2 o = offset;
            Vector3 p = t.position;
            centre = new Vector2(p.x, p.y) + axisX * (o.x * s.x) + axisY * (o.y * s.y);
        }
    }

    public sealed class CircleCollider2D : Collider2D
    {
        public float radius { get; set; } = 0.5f;

        internal override bool StandInShape(out Shape2D shape)
        {
            StandInFrame(out Vector2 c, out Vector2 ax, out Vector2 ay, out Vector2 s);
            shape = Shape2D.Circle(c, radius * Math.Max(s.x, s.y));
            return true;
        }
    }

    public sealed class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = Vector2.one;

        internal override bool StandInShape(out Shape2D shape)
        {
            StandInFrame(out Vector2 c, out Vector2 ax, out Vector2 ay, out Vector2 s);
            shape = Shape2D.Box(c, ax, ay, new Vector2(size.x * s.x * 0.5f, size.y * s.y * 0.5f));
            return true;
        }
    }

    // A world-space circle or oriented box, with the overlap, closest-point and cast tests the stand-in needs.
    internal struct Shape2D
    {
        public bool IsCircle;
        public Vector2 Centre, AxisX, AxisY, Half;
        public float Radius;

        public static Shape2D Circle(Vector2 c, float r) => new Shape2D { IsCircle = true, Centre = c, Radius = r };
        public static Shape2D Box(Vector2 c, Vector2 ax, Vector2 ay, Vector2 half) =>
            new Shape2D { Centre = c, AxisX = ax, AxisY = ay, Half = half };

        Vector2 ToLocal(Vector2 p) { Vector2 d = p - Centre; return new Vector2(Vector2.Dot(d, AxisX), Vector2.Dot(d, AxisY)); }
        Vector2 ToWorld(Vector2 l) => Centre + AxisX * l.x + AxisY * l.y;

        // The point of the shape nearest to p (p itself when inside).
        public Vector2 Closest(Vector2 p)
        {
            if (IsCircle)
            {
                Vector2 d = p - Centre;
                return d.magnitude <= Radius ? p : Centre + d.normalized * Radius;
            }
            Vector2 l = ToLocal(p);
            return ToWorld(new Vector2(Mathf.Clamp(l.x, -Half.x, Half.x), Mathf.Clamp(l.y, -Half.y, Half.y)));
        }

        public bool Overlaps(Shape2D o)
        {
            if (IsCircle) return (o.Closest(Centre) - Centre).magnitude <= Radius;
            if (o.IsCircle) return (Closest(o.Centre) - o.Centre).magnitude <= o.Radius;
            // Two boxes: separating axes are the four edge normals.
            foreach (Vector2 axis in new[] { AxisX, AxisY, o.AxisX, o.AxisY })
            {
                float gap = Math.Abs(Vector2.Dot(o.Centre - Centre, axis));
                if (gap > Extent(axis) + o.Extent(axis)) return false;
            }
            return true;
        }

        float Extent(Vector2 axis) => Math.Abs(Vector2.Dot(AxisX, axis)) * Half.x + Math.Abs(Vector2.Dot(AxisY, axis)) * Half.y;

        // Distance along unit dir at which a circle of radius r moving from origin first touches the shape
        // (0 when it starts touching it), or -1 when it does not within maxDistance.
        public float Cast(Vector2 origin, Vector2 dir, float r, float maxDistance)
        {
            float t;
            if (IsCircle) t = RayCircle(origin - Centre, dir, Radius + r);
            else
            {
                // The box grown by r: two slabs and four rounded corners, in the box's frame.
                Vector2 o = ToLocal(origin), d = new Vector2(Vector2.Dot(dir, AxisX), Vector2.Dot(dir, AxisY));
                t = Min(RaySlab(o, d, new Vector2(Half.x + r, Half.y)), RaySlab(o, d, new Vector2(Half.x, Half.y + r)));
                if (r > 0f)
                    for (int i = 0; i < 4; i++)
                        t = Min(t, RayCircle(o - new Vector2(i % 2 == 0 ? Half.x : -Half.x, i < 2 ? Half.y : -Half.y), d, r));
            }
            return t >= 0f && t <= maxDistance ? t : -1f;
        }

        static float Min(float a, float b) => a < 0f ? b : b < 0f ? a : Math.Min(a, b);

        static float RayCircle(Vector2 m, Vector2 d, float r)
        {
            float c = Vector2.Dot(m, m) - r * r;
            if (c <= 0f) return 0f;
            float b = Vector2.Dot(m, d);
            float disc = b * b - c;
            if (b > 0f || disc < 0f) return -1f;
            return -b - (float)Math.Sqrt(disc);
        }

        static float RaySlab(Vector2 o, Vector2 d, Vector2 half)
        {
            float tMin = 0f, tMax = float.PositiveInfinity;
            for (int i = 0; i < 2; i++)
            {
                float oi = i == 0 ? o.x : o.y, di = i == 0 ? d.x : d.y, h = i == 0 ? half.x : half.y;
                if (Math.Abs(di) < 1e-9f) { if (oi < -h || oi > h) return -1f; continue; }
                float t1 = (-h - oi) / di, t2 = (h - oi) / di;
                if (t1 > t2) (t1, t2) = (t2, t1);
                tMin = Math.Max(tMin, t1);
                tMax = Math.Min(tMax, t2);
                if (tMin > tMax) return -1f;
            }
            return tMin;
        }
    }
}
