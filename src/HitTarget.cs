/*
 * Runs one destructible target in the stack. Awake starts the target inactive, collects any
 * breakable pieces and holds the body kinematic while recording its mass. Setup then stores the
 * CoreDef, restores the hit budget and applies material and mass, and Activate hands the body to
 * physics. HandleHit spends hits, and Explode is reached from the last hit on a breakable target,
 * a fall-zone trigger or drifting out of range. A breakable target then shatters into its pieces,
 * while any other target shrinks away over two seconds and is destroyed.
 */
using TORVEVIK.UnityToolkit;

using System.Collections;

using UnityEngine;
using UnityEngine.Events;

public class HitTarget : MonoBehaviour
{
    [SerializeField]
    private Rigidbody body;

    [SerializeField]
    private MeshRenderer renderer;

    [SerializeField]
    private bool breakable;

    [SerializeField]
    public int hitCount = 1;

    [SerializeField]
    private bool canMove = true;

    [SerializeField]
    private FX hitFx;

    [SerializeField]
    private Animator animator;

    [Space]
    [SerializeField]
    private bool keepMaterial;

    [SerializeField]
    private float hitMinMag = 1;

    [HideInInspector]
    public UnityEvent onDeath;

    public bool Active { get; private set; }
    public bool Dead { get; private set; }

    private CoreDef coreDef;

    /// <summary>
    /// Stays null unless the target is breakable; Hit checks for that before spawning pieces.
    /// </summary>
    private BrokenElem[] elems;

    public int RemainingHitCount { get; private set; }

    /// <summary>
    /// UpdateMass always scales from this starting mass, so mass changes never compound.
    /// </summary>
    private float baseMass;

    public void Awake()
    {
        Active = false;
        Dead = false;

        if (breakable)
        {
            elems = GetComponentsInChildren<BrokenElem>(true);
            foreach (var elem in elems)
                elem.OnStart();
        }

        // Kept kinematic until Activate, so the stack holds still before play starts.
        if (body) body.isKinematic = true;
        if (body) baseMass = body.mass;
    }

    public void OverrideHitCount (int newHitCount)
    {
        hitCount = newHitCount;
        RemainingHitCount = newHitCount;
    }

    public void Setup(CoreDef def)
    {
        coreDef = def;
        // hitCount already carries any OverrideHitCount value, so that override survives later
        // Setup calls.
        RemainingHitCount = hitCount;

        UpdateMaterial ();
        UpdateMass ();
    }

    public void Activate() {

        Active = true;
        if (body)
        {
            if (canMove)
                body.isKinematic = false;
            // Sleeping right after physics is enabled keeps the stack at rest until something
            // disturbs it.
            body.Sleep();
        }
    }

    protected virtual void UpdateMaterial ()
    {
        if (keepMaterial) return;

        // Only read for non-breakable targets, so those must sit under a TargetsGroup.
        var group = GetComponentInParent<TargetsGroup> ();

        var renderers = GetComponentsInChildren<Renderer>(true);
        foreach (var r in renderers)
        {
            if (r.GetComponent<AmbianceSpecialColor>())
                continue;

            if (breakable)
                r.sharedMaterial = UniqueInstance<AmbianceController>.Instance.GlassTargetsMat;
            else
            {
                // retrieve height of target stack for material index
                var height = transform.position.y - group.transform.position.y;
                r.sharedMaterial = UniqueInstance<AmbianceController>.Instance.GetTargetMat(height);
            }
        }
    }

    private void UpdateMass ()
    {
        if (!body) return;

        var scale = transform.lossyScale;
        // Scales the body's starting mass by volume, e.g. modifier 1, mass 2, scale (2,1,1) gives 4;
        // repeated calls give the same mass at the same scale.
        body.mass = coreDef.targetsMassModifier * baseMass * scale.x * scale.y * scale.z;
    }

    private void OnTriggerEnter(Collider other)
    {
        if (!Active || Dead) return;

        if (other.gameObject.GetComponent<FallZone>())
            Explode(false);
    }

    private void OnCollisionEnter(Collision collision)
    {
        // hitting by itself does not count, or we'd hit multiple times
        var proj = collision.gameObject.GetComponent<ThrowedObject>();
        if (proj) return;

        // play hit FX if emitted vel mag is sufficient
        if (collision.relativeVelocity.magnitude > hitMinMag)
            UniqueInstance<CreativeAppController>.Instance.TryPlayReplacedFx (hitFx, transform, transform.parent);
    }

    public bool HandleHit(ThrowedObject from)
    {
        // A dead target returns false so the caller knows the hit was ignored. A non-breakable
        // target that reaches zero stays alive, and its count keeps going negative on later hits.
        if (Dead) return false;

        RemainingHitCount--;

        if (RemainingHitCount <= 0)
        {
            if (breakable)
                Explode(true);
        }
        else
        {
            if (breakable)
                Hit(false);

            // UpdateMass reads coreDef, so Setup must run before the first surviving hit.
            UpdateMass ();
        }

        return true;
    }

    private void FixedUpdate()
    {
        if (Dead) return;

        // destroy when too far, this is an issue when targets fly off
        // in unreachable direction, playing shouldn't be impossible
        var sqrMag = transform.position.sqrMagnitude;
        // NaN fails every comparison, so it needs its own check to catch a position that has blown
        // up.
        if (sqrMag > Constants.projMaxDistSqr || float.IsNaN(sqrMag))
            Explode (false);
    }

    protected virtual void Explode(bool hit)
    {
        // Set first so FixedUpdate, OnTriggerEnter and HandleHit stop acting on this target from
        // here on.
        Dead = true;

        onDeath.Invoke();

        if (breakable)
        {
            if (renderer != null)
                renderer.enabled = false;

            // Only solid colliders are turned off, so trigger colliders keep working.
            foreach (var c in GetComponentsInChildren<Collider>())
                if (!c.isTrigger) c.enabled = false;

            if (body)
                body.isKinematic = true;

            Hit(true);
        }
        else
        {
            StartCoroutine(Destroy());
        }
    }

    /// <summary>
    /// A non-final hit clones each piece under the same parent and activates the clones, leaving
    /// the originals for later. The final hit activates the originals themselves.
    /// </summary>
    private void Hit(bool final)
    {
        if (elems != null)
        {
            foreach (var elem in elems)
            {
                var e = elem;
                if (!final)
                    e = Instantiate(e, elem.transform.parent, true);

                e.transform.localScale = elem.transform.localScale;
                e.transform.localRotation = elem.transform.localRotation;
                e.Activate();
            }
        }

        if (animator)
            animator.SetTrigger("Hit");

        UniqueInstance<CreativeAppController>.Instance.TryPlayReplacedFx (hitFx, transform, transform.parent);
    }

    IEnumerator Destroy()
    {
        var totalDuration = 2.0f;
        for (var duration = totalDuration; duration > 0; duration -= Time.deltaTime)
        {
            // With a 2 s total, after 0.5 s the scale is 0.75. The scale is set uniformly and
            // ignores the original scale.
            var scale = duration / totalDuration;
            transform.localScale = new Vector3 (scale, scale, scale);
            yield return new WaitForEndOfFrame();
        }

        Destroy(gameObject);
        yield return null;
    }
}
