// Stand-in for UnityEngine.Physics2D (gravity and ray/circle casts over the live colliders, nearest
// first), RaycastHit2D and Collision2D.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public struct RaycastHit2D
    {
        public Collider2D collider { get; internal set; }
        public Vector2 point { get; internal set; }
        public float distance { get; internal set; }
    }

    public class Collision2D
    {
        internal Collision2D(Collider2D collider, Rigidbody2D rigidbody) { this.collider = collider; this.rigidbody = rigidbody; }
        // The other side of the contact.
        public Collider2D collider { get; }
        public Rigidbody2D rigidbody { get; }
        public GameObject gameObject => rigidbody != null ? rigidbody.gameObject : collider.gameObject;
    }

    public class Physics2D
    {
        const int DefaultRaycastLayers = ~(1 << 2); // every layer but "Ignore Raycast"

        public static Vector2 gravity { get; set; } = new Vector2(0f, -9.81f);

        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance)
        {
            List<RaycastHit2D> hits = Cast(origin, 0f, direction, distance, DefaultRaycastLayers);
            return hits.Count > 0 ? hits[0] : default;
        }

        public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance, int layerMask) =>
            Cast(origin, 0f, direction, distance, layerMask).ToArray();

        public static int RaycastNonAlloc(Vector2 origin, Vector2 direction, RaycastHit2D[] results, float distance, int layerMask)
        {
            List<RaycastHit2D> hits = Cast(origin, 0f, direction, distance, layerMask);
            int n = Math.Min(hits.Count, results.Length);
            hits.CopyTo(0, results, 0, n);
            return n;
        }

        public static RaycastHit2D[] CircleCastAll(Vector2 origin, float radius, Vector2 direction) =>
            Cast(origin, radius, direction, float.PositiveInfinity, DefaultRaycastLayers).ToArray();

        // Every enabled collider on an active object in the mask that a circle of this radius (0: a ray)
        // touches moving from origin along direction (a zero direction tests the start alone), nearest first.
        // Triggers count, and a start inside a collider hits it at distance 0, as Unity's defaults do.
        static List<RaycastHit2D> Cast(Vector2 origin, float radius, Vector2 direction, float distance, int layerMask)
        {
            Vector2 dir = direction.normalized;
            var hits = new List<RaycastHit2D>();
            foreach (Collider2D c in UnityStandIn.Engine.Live<Collider2D>())
            {
                if (!c.enabled || (layerMask & (1 << c.gameObject.layer)) == 0 || !c.StandInShape(out Shape2D shape)) continue;
                float t = shape.Cast(origin, dir, radius, distance);
                if (t < 0f) continue;
                Vector2 centre = origin + dir * t;
                Vector2 point = radius > 0f ? shape.Closest(centre) : centre;
                hits.Add(new RaycastHit2D { collider = c, point = point, distance = t });
            }
            return hits.OrderBy(h => h.distance).ToList();
        }
    }
}
