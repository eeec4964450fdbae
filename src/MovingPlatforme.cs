/*
 * Moves and spins an object once Activate is called: FixedUpdate ping-pongs its position between a
 * start point and start plus moveDelta, shaped by moveCurve, and adds a constant yaw each physics
 * step. When a Rigidbody is found it is driven with MovePosition and MoveRotation; otherwise the
 * transform is set directly, in local or world space depending on local. Nothing moves before
 * Activate.
 */
using UnityEngine;

public class MovingPlatforme : MonoBehaviour
{
    /// <summary>
    /// When false, bodyToMove stays null, so the transform itself is moved.
    /// </summary>
    [SerializeField]
    bool autoFindBody = true;[SerializeField]
    private Vector3 moveDelta;
    [SerializeField]
    private AnimationCurve moveCurve;
    [SerializeField]
    private float moveDuration;
    [SerializeField]
    private float rotationSpeed;
    [SerializeField]
    bool local;

    public bool Started
    {
        get;
        private set;
    }

    private Vector3 p1;
    private Vector3 p2;
    private float startTime;

    Rigidbody bodyToMove = null;
    void Awake()
    {
        this.Started = false;
    }

    public void Activate()
    {

        this.Started = true;
        // try to auto find the body
        if(autoFindBody)
        {
            // GetComponentInChildren also checks this object, so a Platform here or below wins;
            // only without one is a Rigidbody on this object used.
            Platform platform = GetComponentInChildren<Platform>();
            if( platform != null)
            {
                bodyToMove = platform.GetComponent<Rigidbody>();
            }
            else
            {
                // try to find attached RigidBody
                bodyToMove = GetComponent<Rigidbody>();
            }
        }
        // Timing and endpoints are captured here, so a second Activate restarts the cycle from the
        // current position.
        startTime = Time.time;

        if (bodyToMove == null)
        {
            if (local)
            {
                this.p1 = this.transform.localPosition;
            }
            else
            {
                this.p1 = this.transform.position;
            }
        }
        else
        {
            // A body's start point is taken in world space even when local is set, matching
            // MovePosition's world-space target.
            this.p1 = bodyToMove.transform.position;
        }
        this.p2 = this.p1 + this.moveDelta;
    }
    
    void FixedUpdate()
    {
        if (!this.Started)
        {
            return;
        }
        // update position
        if (this.moveDuration > 0.0f)
        {
            // Gives a 0 to 1 to 0 triangle over 2 x moveDuration; for example with moveDuration 2,
            // at 3 s after start PingPong returns 1, so the curve is sampled at 0.5.
            float pingPong = Mathf.PingPong(Time.time - startTime, this.moveDuration) / this.moveDuration;
            Vector3 destPos = Vector3.Lerp(this.p1, this.p2, this.moveCurve.Evaluate(pingPong));
            if (bodyToMove)
            {
                bodyToMove.MovePosition(destPos);
            }
            else if (local)
            {
                this.transform.localPosition = destPos;
            }
            else
            {
                this.transform.position = destPos;
            }
        }

        // update rotation
        if (this.rotationSpeed >0.0f)
        {
            // The increment is multiplied on the right, so it turns about the object's own Y axis
            // at rotationSpeed degrees per second.
            Quaternion currentRotation = bodyToMove ? bodyToMove.rotation : local ? transform.localRotation : transform.rotation;
            Quaternion angularMove = Quaternion.Euler(0.0f, this.rotationSpeed * Time.deltaTime, 0.0f);
            Quaternion destRotation = currentRotation * angularMove;
            if (bodyToMove)
            {
                bodyToMove.MoveRotation(destRotation);
            }
            else if (local)
            {
                this.transform.localRotation = destRotation;
            }
            else
            {
                this.transform.rotation = destRotation;
            }
        }
    }
}
