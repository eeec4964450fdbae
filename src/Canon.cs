/*
 * Wraps a canon's aiming transform and its animator's "Shoot" trigger and "Charge" bool.
 */
using UnityEngine;
using UnityEngine.Serialization;

public class Canon : MonoBehaviour
{
    [SerializeField, FormerlySerializedAs("animator")] public Animator anim;
    [SerializeField] private Transform rotationRoot;

    public void SetDir(Vector3 dir)
    {
        // Keeps world up as the up axis while facing dir.
        rotationRoot.rotation = Quaternion.LookRotation(dir, Vector3.up);
    }

    public void Shoot()
    {
        anim.SetTrigger("Shoot");
    }

    public void SetCharging(bool on)
    {
        anim.SetBool("Charge", on);
    }
}
