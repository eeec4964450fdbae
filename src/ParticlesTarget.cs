/*
 * Pulls live particles of the attached ParticleSystem toward a fixed point during the last
 * moveLifeTime seconds of their lives, each at its own speed between speedMin and speedMax,
 * stopping within targetDistMax of it.
 */
using UnityEngine;

public class ParticlesTarget : MonoBehaviour
{
    public Vector3 target;
    public float speedMin;
    public float speedMax;
    public float moveLifeTime;
    public float targetDistMax = 0.1f;

    private ParticleSystem system;
    private ParticleSystem.Particle[] particles;
    private void Start()
    {
        system = GetComponent<ParticleSystem>();
        // Sized once from maxParticles at Start; GetParticles fills at most this many.
        particles = new ParticleSystem.Particle[system.main.maxParticles];
    }

    void Update()
    {
        int particleCount = system.GetParticles(particles);
        // do something with the particles on the form
        // of particles[i].position, etc.
        for (int i = 0; i < particleCount; i++)
        {
            var particle = particles[i];

            if(particle.remainingLifetime < moveLifeTime && Vector3.Distance(target, particle.position) > targetDistMax)
            {
                // Mapping randomSeed to 0..1 gives each particle the same speed every frame; a
                // seed at half of uint.MaxValue gives the midpoint of speedMin and speedMax.
                var rnd = particle.randomSeed / (float)uint.MaxValue;
                var speed = Mathf.Lerp(speedMin, speedMax, rnd);
                particle.position = Vector3.MoveTowards(particle.position, target, Time.deltaTime *speed);
                // Particle is a struct, so the changed copy must be written back before
                // SetParticles.
                particles[i] = particle;
            }
        }
        system.SetParticles(particles, particleCount);
    }
}
