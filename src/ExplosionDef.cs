/*
 * Configures an explosion that pushes rigidbodies, can chain-trigger nearby bombs and plays an
 * effect through CreativeAppController so sound overrides apply.
 */
using UnityEngine;
using TORVEVIK.UnityToolkit;

[CreateAssetMenu(fileName = "ExplosionDef", menuName = "ChambouleTout/New ExplosionDef")]
public class ExplosionDef : ScriptableObject
{
    [SerializeField]
    private FX explosionFx;

    [SerializeField]
    private float explosionRadius;

    [SerializeField]
    private float explosionForce;

    [SerializeField]
    private float explosionDy;

    [SerializeField]
    private Vector3 addTorque;
    
    [SerializeField]
    private bool explosionReduceWithDist;

    [SerializeField] private float triggerBombRadius;
    [SerializeField] private float triggerBombDelay = 0.1f;

    public void ExplodeAt(Vector3 explosionPos, Transform parent)
    {
        // Only colliders inside the sphere are affected. A collider without its own Rigidbody
        // falls back to the first one found in its parents.
        var cols = Physics.OverlapSphere(explosionPos, explosionRadius);
        foreach (var col in cols)
        {
            var rb = col.GetComponent<Rigidbody>();
            if (rb == null)
            {
                rb = col.GetComponentInParent<Rigidbody>();
            }

            if (rb != null)
            {
                // When explosionReduceWithDist is false, a radius of 0 is passed, and Unity then
                // applies the full force no matter the distance.
                rb.AddExplosionForce(explosionForce, explosionPos, explosionReduceWithDist ? explosionRadius : 0f,
                    explosionDy,
                    ForceMode.Impulse);
                rb.AddRelativeTorque(addTorque, ForceMode.Impulse);
            }

            var bomb = col.GetComponentInParent<Bomb>();
            // A bomb is chained only if it is not dead and its collider's transform is within
            // triggerBombRadius. A bomb hit by a larger overlap sphere can still stay untriggered.
            if (bomb != null && !bomb.Dead && Vector3.Distance(explosionPos, col.gameObject.transform.position) <= triggerBombRadius)
            {
                bomb.ChainTrigger(triggerBombDelay);
            }
        }

        // The effect is spawned relative to parent and parent.parent, so parent must not be null.
        UniqueInstance<CreativeAppController>.Instance.TryPlayReplacedFx(explosionFx, parent, parent.parent);
    }
    
    /// <summary>
    /// Unlike ExplodeAt, this makes no overlap test: every rigidbody under bodyParent, including
    /// inactive-free children found by GetComponentsInChildren, is pushed whatever its distance.
    /// </summary>
    public void ExplodeRigidbodies(Vector3 explosionPos, Transform bodyParent, Transform parent)
    {
        var bodies = bodyParent.GetComponentsInChildren<Rigidbody>();
        foreach (var body in bodies)
        {
            body.AddExplosionForce(explosionForce, explosionPos, explosionReduceWithDist ? explosionRadius : 0f, explosionDy, ForceMode.Impulse);
            body.AddRelativeTorque(addTorque, ForceMode.Impulse);
        }

        UniqueInstance<CreativeAppController>.Instance.TryPlayReplacedFx(explosionFx, parent, parent.parent);
    }
}
