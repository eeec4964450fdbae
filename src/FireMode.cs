/*
 * Switches a fire visual on or off through an optional Animator bool and the emission of every
 * child particle system.
 */
using UnityEngine;

public class FireMode : MonoBehaviour
{
    private Animator animator;
    private ParticleSystem[] particles;
    public void Awake()
    {
        animator = GetComponent<Animator>();
        particles = GetComponentsInChildren<ParticleSystem>();
        // Starts in the off state. particles is filled here, so SetOn called before Awake would
        // fail on the null array.
        SetOn(false);
    }

    public void SetOn(bool on)
    {
        if (animator != null)
        {
            animator.SetBool("On", on);
        }
        foreach (var part in particles)
        {
            // The emission module is a handle to the particle system, so setting enabled on the
            // local copy changes the system itself.
            var emission = part.emission;
            emission.enabled = on;
        }
    }
}
