// Stand-in for UnityEngine.Rigidbody2D, RigidbodyType2D and ForceMode2D: a body integrated at each
// physics step (gravity, forces, impulses, linear drag), moving its GameObject's transform. No solver.
using System;

namespace UnityEngine
{
    public enum RigidbodyType2D { Dynamic = 0, Kinematic = 1, Static = 2 }

    public enum ForceMode2D { Force = 0, Impulse = 1 }

    public sealed class Rigidbody2D : Component
    {
        [field: NonSerialized] public Vector2 velocity { get; set; }
        [field: NonSerialized] public float angularVelocity { get; set; }
        public float drag { get; set; }
        public float gravityScale { get; set; } = 1f;
        public float mass { get; set; } = 1f;
        RigidbodyType2D m_BodyType;
        [NonSerialized] Vector2 m_Force;

        public RigidbodyType2D bodyType
        {
            get => m_BodyType;
            set { m_BodyType = value; if (value == RigidbodyType2D.Static) { velocity = Vector2.zero; angularVelocity = 0f; } }
        }

        public void AddForce(Vector2 force) => AddForce(force, ForceMode2D.Force);

        // Only dynamic bodies respond to forces; an impulse changes the velocity at once, a force at the next step.
        public void AddForce(Vector2 force, ForceMode2D mode)
        {
            if (m_BodyType != RigidbodyType2D.Dynamic) return;
            if (mode == ForceMode2D.Impulse) velocity += force / mass;
            else m_Force += force;
        }

        // One step, as Box2D does it: velocity from gravity and forces, then drag, then position from the new velocity.
        internal void StandInStep(float dt)
        {
            Vector2 force = m_Force;
            m_Force = Vector2.zero;
            if (m_BodyType == RigidbodyType2D.Static) return;
            if (m_BodyType == RigidbodyType2D.Dynamic)
            {
                Vector2 v = velocity + (Physics2D.gravity * gravityScale + force / mass) * dt;
                velocity = v * (1f / (1f + drag * dt));
            }
            Transform t = transform;
            Vector3 p = t.position;
            Vector2 step = velocity * dt;
            if (step.x != 0f || step.y != 0f) t.position = new Vector3(p.x + step.x, p.y + step.y, p.z);
            if (angularVelocity != 0f) t.rotation = Quaternion.AngleAxis(angularVelocity * dt, Vector3.forward) * t.rotation;
        }
    }
}
