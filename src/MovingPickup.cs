/*
 * Moves an object around a set of waypoints: a smoothed nominal position chases a randomly chosen
 * target, a sine bob is added on Y for display, and the object turns toward the target at a capped
 * angular rate. A new target is drawn whenever the displayed position comes within
 * targetReachMaxDist of the current one.
 */
using UnityEngine;

public class MovingPickup : MonoBehaviour
{
    [SerializeField]
    float maxDegreRotationPerSec = 90;
    [SerializeField]
    float targetReachMaxDist = 0.5f;
    [SerializeField]
    float maxSpeed;
    [SerializeField]
    float smoothTime;
    [SerializeField]
    float ySinusFreq;
    [SerializeField]
    float ySinusAmple;
    [SerializeField]
    public Vector3[] positions;

    Vector3 currentTarget;
    Vector3 currentNominalPos;
    Vector3 currentVelocity;

    void Start()
    {
        // The integer Random.Range excludes its max, so the start point is always entry 0 or 1 and
        // positions needs at least two elements.
        currentNominalPos = positions[Random.Range(0, 2)];
        transform.position = currentNominalPos; 
        GetNextTarget();
    }


    void Update()
    {
        currentNominalPos = Vector3.SmoothDamp(currentNominalPos, currentTarget, ref currentVelocity, smoothTime, maxSpeed, Time.deltaTime);
        Vector3 pos = currentNominalPos;
        // The bob is added only to the displayed position, never to currentNominalPos, so
        // SmoothDamp keeps chasing the target along an unbobbed path.
        pos.y += Mathf.Sin(Time.time * ySinusFreq) * ySinusAmple;
        transform.position = pos;

        // change target when reached
        if((transform.position-currentTarget).magnitude < targetReachMaxDist)
        {
            GetNextTarget();
        }
        Quaternion dest = Quaternion.LookRotation(currentTarget - transform.position, Vector3.up);
        Quaternion rotation = Quaternion.RotateTowards(transform.rotation, dest, maxDegreRotationPerSec * Time.deltaTime);
        transform.rotation = rotation;
    }

    void GetNextTarget()
    {
        // Any entry can be chosen, including the target just reached, in which case the object
        // stays near it until the next draw.
        currentTarget = positions[Random.Range(0, positions.Length)];
    }
}
