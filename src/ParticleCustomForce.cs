/*
 * Adds scripted forces to the particles of the listed systems every frame, in edit mode too.
 * ApplyForce copies each system's particles into a shared buffer, changes velocities around a
 * point at this transform's position plus offset, and writes them back. Directional, point and
 * centrifugal forces add to velocity and are damped by remaining lifetime. Vortex and go-to-target
 * blend velocity toward a computed value by a curve over the particle's age, so, applied last,
 * they can override the additive ones.
 */
using UnityEngine;

[ExecuteInEditMode]
public class ParticleCustomForce : MonoBehaviour
{
    [SerializeField]
    private Vector3 offset = Vector3.zero;
    [SerializeField]
    private bool m_directionalForce;
    [SerializeField]
    private float m_directionalForceDamp;
    [SerializeField]
    private float m_directionalForceAmout;
    [SerializeField]
    private bool m_pointForce;
    [SerializeField]
    private float m_pointForceDamp;
    [SerializeField]
    private float m_pointForceAmout;
    [SerializeField]
    private bool m_centrifugalForce;
    [SerializeField]
    private float m_centrifugalForceDamp;
    [SerializeField]
    private float m_centrifugalForceAmout;
    [SerializeField]
    private bool m_vortexForce;
    [SerializeField]
    private AnimationCurve m_vortexForceDamp;
    [SerializeField]
    private float m_vortexForceAmout;
    [SerializeField]
    private bool m_goToTarget;
    [SerializeField]
    private float m_goToSpeed;
    [SerializeField]
    private AnimationCurve m_goToTargetCurve;

    [SerializeField]
    private ParticleSystem[] pSystems;

    ParticleSystem.Particle[] m_particles;
    public Transform m_trsf;

    private float m_vortexForceLerp;

    private void Awake()
    {
        m_trsf = transform;
    }

    private void Update()
    {
        ApplyForce();
    }

    void ApplyForce()
    {
        Vector3 point = m_trsf.position + offset;

        for (int i = 0; i < pSystems.Length; i++)
        {
            float deltaTime = Time.deltaTime;

            // The shared buffer only grows, so it fits the largest system seen; only the first
            // particleCount entries are used.
            if (m_particles == null || m_particles.Length < pSystems[i].particleCount)
                m_particles = new ParticleSystem.Particle[pSystems[i].particleCount];

            pSystems[i].GetParticles(m_particles);

            for (int j = 0; j < pSystems[i].particleCount; ++j)
            {
                if (m_directionalForce)
                {
                    // Dividing by 1 + remainingLifetime * damp weakens the force on young
                    // particles, e.g. 2 s left with damp 1 gives a third of the force, and full
                    // force at the end of life.
                    Vector3 force = m_trsf.forward * deltaTime / (1 + m_particles[j].remainingLifetime * m_directionalForceDamp) * m_directionalForceAmout;
                    m_particles[j].velocity += force;
                }

                if (m_pointForce)
                {
                    // Pushes particles straight away from the point.
                    Vector3 force = (m_particles[j].position - point).normalized * deltaTime * m_pointForceAmout / (1 + m_particles[j].remainingLifetime * m_pointForceDamp);
                    m_particles[j].velocity += force;
                }

                if (m_centrifugalForce)
                {
                    Vector3 force = Vector3.Cross((m_particles[j].position - point).normalized, m_trsf.forward) * m_centrifugalForceAmout * deltaTime / (1 + m_particles[j].remainingLifetime * m_centrifugalForceDamp);
                    // The cross product is tangential around the forward axis; subtracting it
                    // spins opposite to the vortex term.
                    m_particles[j].velocity -= force;
                }

                if (m_vortexForce)
                {
                    Vector3 force = Vector3.Cross((m_particles[j].position - point).normalized, m_trsf.forward) * m_vortexForceAmout;
                    // Age fraction runs from 0 at birth to 1 at death; a curve value of 0 sets the
                    // velocity to the vortex, 1 keeps the current one.
                    m_particles[j].velocity = Vector3.Lerp(force, m_particles[j].velocity, m_vortexForceDamp.Evaluate(1.0f - m_particles[j].remainingLifetime / m_particles[j].startLifetime));
                }

                if (m_goToTarget)
                {
                    // Target velocity is proportional to distance, so particles slow as they near
                    // the point; a curve value of 1 replaces the velocity outright.
                    Vector3 force = (point - m_particles[j].position) * m_goToSpeed;
                    m_particles[j].velocity = Vector3.Lerp(m_particles[j].velocity, force, m_goToTargetCurve.Evaluate(1.0f - m_particles[j].remainingLifetime / m_particles[j].startLifetime));
                }
            }

            // Writes back exactly particleCount particles, so leftover buffer entries from a
            // larger system are ignored.
            pSystems[i].SetParticles(m_particles, pSystems[i].particleCount);
        }
    }
}
