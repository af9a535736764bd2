// Stand-in for UnityEngine.ParticleSystem (+ MainModule, MinMaxGradient, Particle): emits nothing and
// draws nothing; it keeps its settings and whether it plays. A system that is played stays alive for
// StandInLifetime seconds of scaled time, or until stopped; the particles are those handed to SetParticles.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class ParticleSystem : Component
    {
        const float StandInLifetime = 1f;

        public struct Particle
        {
            public Vector3 position { get; set; }
            public Vector3 velocity { get; set; }
            public float remainingLifetime { get; set; }
            public float startLifetime { get; set; }
        }

        public struct MinMaxGradient
        {
            public MinMaxGradient(Color color) { this.color = color; }
            public Color color { get; set; }
        }

        // A view on the system's main settings (writes go to the system, as in Unity).
        public struct MainModule
        {
            readonly ParticleSystem m_System;
            internal MainModule(ParticleSystem system) { m_System = system; }
            public MinMaxGradient startColor { get => m_System.m_StartColor; set => m_System.m_StartColor = value; }
            public bool playOnAwake { get => m_System.m_PlayOnAwake; set => m_System.m_PlayOnAwake = value; }
        }

        MinMaxGradient m_StartColor = new MinMaxGradient(Color.white);
        bool m_PlayOnAwake = true;
        public bool useAutoRandomSeed { get; set; } = true;
        public uint randomSeed { get; set; }
        [NonSerialized] bool m_Playing;
        [NonSerialized] float m_PlayedAt;
        [NonSerialized] Particle[] m_Particles = new Particle[0];

        public MainModule main => new MainModule(this);
        public int particleCount => m_Particles.Length;
        public bool isPlaying => Alive;

        bool Alive => m_Playing && Time.time - m_PlayedAt < StandInLifetime;

        IEnumerable<ParticleSystem> Systems(bool withChildren)
        {
            yield return this;
            if (withChildren)
                foreach (ParticleSystem ps in GetComponentsInChildren<ParticleSystem>())
                    if (ps != this) yield return ps;
        }

        public void Play() => Play(true);
        public void Play(bool withChildren) { foreach (var ps in Systems(withChildren)) { ps.m_Playing = true; ps.m_PlayedAt = Time.time; } }
        public void Stop() => Stop(true);
        public void Stop(bool withChildren) { foreach (var ps in Systems(withChildren)) ps.m_Playing = false; }
        public bool IsAlive() => IsAlive(true);
        public bool IsAlive(bool withChildren) { foreach (var ps in Systems(withChildren)) if (ps.Alive) return true; return false; }

        // Fast-forwards then pauses: with nothing emitted, that leaves the systems paused.
        public void Simulate(float t, bool withChildren, bool restart, bool fixedTimeStep) { foreach (var ps in Systems(withChildren)) ps.m_Playing = false; }

        public int GetParticles(Particle[] particles)
        {
            int n = Math.Min(particles.Length, m_Particles.Length);
            Array.Copy(m_Particles, particles, n);
            return n;
        }

        public void SetParticles(Particle[] particles, int size)
        {
            m_Particles = new Particle[Math.Max(0, Math.Min(size, particles.Length))];
            Array.Copy(particles, m_Particles, m_Particles.Length);
        }
    }
}
