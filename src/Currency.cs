/*
 * Launches a currency object by adding velocity to its rigidbody.
 */
using UnityEngine;

public class Currency : MonoBehaviour
{
    [SerializeField]
    private Rigidbody body;

    public void Spawn(Vector3 direction, float speed)
    {
        // VelocityChange ignores mass, so direction (0,0,1) with speed 3 adds exactly 3 units per
        // second forward.
        body.AddForce(direction * speed, ForceMode.VelocityChange);
    }
}
