/*
 * Launches a thrown ball with a velocity impulse and a random spin, and reacts when it strikes a
 * HitTarget. Setup should run before Throw to set the ambiance extra flag, whether the ball
 * explodes on a hit and whether the fire trail shows. FixedUpdate keeps the velocity from the last
 * physics step, so a collision that kills a target can restore it and the ball carries on as if
 * the target gave no resistance. Haptic feedback marks the throw, each accepted hit, and a
 * stronger pulse on explosion.
 */
using UnityEngine;

using TORVEVIK.UnityToolkit;
using TORVEVIK.UnityToolkit.Vibration;

public class ThrowedObject : MonoBehaviour {

    [SerializeField]
    public Rigidbody body;
    [SerializeField]
    private GameObject extraTrail;
    [SerializeField]
    private Vector3 anglularVeolcityMin;
    [SerializeField]
    private Vector3 anglularVeolcityMax;
    [SerializeField]
    private ExplosionDef explosionDef;
    [SerializeField]
    private FX hitFx;

    /// <summary>
    /// When true, the first hit a target accepts triggers the explosion and destroys this ball.
    /// </summary>
    private bool explosing;

    // Hack - Verlet jump computing
    private Vector3 lastVelocity;

    void Awake()
    {
    }

    public void Setup(bool extra, bool explosing, bool fire)
    {
        AmbianceBallMat ambianceBallMat = GetComponentInChildren<AmbianceBallMat>();
        if(ambianceBallMat != null) {
            ambianceBallMat.extra = extra;
        }

        this.explosing = explosing;

        extraTrail.SetActive(fire);
    }

    public void Throw(Vector3 force)
    {
        // Throw
        body.AddForce(force, ForceMode.VelocityChange);
        VibrationManager.Vibrate(VibrationManager.VibrationType.VIBRATION_SELECTION);

        // Apply random angular velocity
        body.angularVelocity = new Vector3(
            Random.Range(anglularVeolcityMin.x, anglularVeolcityMax.x),
            Random.Range(anglularVeolcityMin.y, anglularVeolcityMax.y),
            Random.Range(anglularVeolcityMin.z, anglularVeolcityMax.z));
    }

    void FixedUpdate()
    {
        // Unity runs FixedUpdate before the physics step that reports collisions, so on contact
        // this still holds the pre-impact velocity.
        lastVelocity = body.velocity;
    }

    void OnCollisionEnter(Collision collision)
    {
        HitTarget target = collision.gameObject.GetComponent<HitTarget>();
        // Nothing happens unless the target reports the hit as handled.
        if(target && target.HandleHit(this)) { // Apply Velocity hack if killed
            if(target.Dead) {
                body.velocity = lastVelocity;
            }
            if(explosing) {
                explosionDef.ExplodeAt(transform.position, transform);
                VibrationManager.Vibrate(VibrationManager.VibrationType.VIBRATION_GP_OBJECTIVE_COMPLETE);
                Destroy(gameObject);
            }
            else {
                VibrationManager.Vibrate(VibrationManager.VibrationType.VIBRATION_SELECTION);
            }
        }
    }
}
