// Stand-in for Unity's ParticleSystem: not simulated; keeps its settings, play state and the particles set on it.
using System;

namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        [SerializeField] private int m_MaxParticles = 1000;
        [SerializeField] private bool m_EmissionEnabled = true;
        [SerializeField] private MinMaxCurve m_RateOverTime = 10f;
        [SerializeField] private MinMaxCurve m_RateOverDistance = 0f;
        [NonSerialized] private Particle[] particles = new Particle[0];

        public MainModule main => new MainModule(this);
        public EmissionModule emission => new EmissionModule(this);

        /// <summary>Copies the live particles into the buffer (as many as fit) and returns how many were copied.</summary>
        public int GetParticles(Particle[] buffer)
        {
            int count = Math.Min(buffer.Length, particles.Length);
            Array.Copy(particles, buffer, count);
            return count;
        }

        /// <summary>
        /// Particles stored here stay exactly as given, because no code moves them or counts down
        /// remainingLifetime. Unity goes on simulating particles set this way.
        /// </summary>
        public void SetParticles(Particle[] buffer, int size)
        {
            particles = new Particle[Math.Min(size, m_MaxParticles)];
            Array.Copy(buffer, particles, particles.Length);
        }

        [Serializable]
        public struct MinMaxCurve
        {
            public float constant;

            public MinMaxCurve(float constant)
            {
                this.constant = constant;
            }

            public static implicit operator MinMaxCurve(float constant) => new MinMaxCurve(constant);
        }

        public struct MainModule
        {
            private readonly ParticleSystem system;

            internal MainModule(ParticleSystem system)
            {
                this.system = system;
            }

            public int maxParticles
            {
                get => system.m_MaxParticles;
                set => system.m_MaxParticles = value;
            }
        }

        public struct EmissionModule
        {
            private readonly ParticleSystem system;

            internal EmissionModule(ParticleSystem system)
            {
                this.system = system;
            }

            public bool enabled
            {
                get => system.m_EmissionEnabled;
                set => system.m_EmissionEnabled = value;
            }

            public MinMaxCurve rateOverTime
            {
                get => system.m_RateOverTime;
                set => system.m_RateOverTime = value;
            }

            public MinMaxCurve rateOverDistance
            {
                get => system.m_RateOverDistance;
                set => system.m_RateOverDistance = value;
            }
        }

        public struct Particle
        {
            public Vector3 position { get; set; }
            public float remainingLifetime { get; set; }
            public uint randomSeed { get; set; }
        }
    }
}
