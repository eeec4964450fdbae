/*
 * A pickup target that, when hit, fires onPickup and freezes in place. It plays its pickup effect
 * and explosion, then stops its particle emitters.
 */
using TORVEVIK.UnityToolkit;
using UnityEngine;
using UnityEngine.Events;

public class BombBallPickup : HitTarget
{
    [SerializeField] private FX pickupFx;
    [SerializeField] private Animator anim;
    [SerializeField] private ParticleSystem[] systems;

    [SerializeField] private ExplosionDef pickupExplosion;

    [HideInInspector] public UnityEvent onPickup;

    public void Setup()
    {
    }

    protected override void Explode(bool hit)
    {
        base.Explode(hit);

        if (hit)
        {
            onPickup.Invoke();

            // destroy movement pattern + disable animator
            MovingPickup pattern = GetComponent<MovingPickup>();
            // Removing the movement component and disabling the animator leaves the pickup where
            // it was hit.
            if (pattern != null) { Destroy(pattern); }

            anim.enabled = false;

            pickupFx.PlayInstance(transform, transform.parent);
            pickupExplosion.ExplodeAt(transform.position, transform);

            foreach (ParticleSystem sys in systems)
            {
                // The emission module writes through to the particle system; zeroing both rates
                // stops new particles while existing ones finish.
                var emission = sys.emission;
                emission.rateOverTime = 0f;
                emission.rateOverDistance = 0f;
            }
        }
    }
}
