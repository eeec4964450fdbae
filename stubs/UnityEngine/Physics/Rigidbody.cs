// Stand-in for Unity's Rigidbody and ForceMode: a body moved by the small physics of Physics.Simulate.
namespace UnityEngine
{
    public enum ForceMode { Force = 0, Impulse = 1, VelocityChange = 2, Acceleration = 5 }

    public class Rigidbody : Component
    {
        private Vector3 vel, angVel;
        [SerializeField] private bool kinematic;
        internal bool sleeping;

        public float mass = 1f;
        public bool useGravity = true;

        /// <summary>Setting a non-zero velocity wakes the body.</summary>
        public Vector3 velocity
        {
            get => vel;
            set { vel = value; if (value != Vector3.zero) sleeping = false; }
        }

        /// <summary>Radians per second, world axes.</summary>
        public Vector3 angularVelocity
        {
            get => angVel;
            set { angVel = value; if (value != Vector3.zero) sleeping = false; }
        }

        /// <summary>A kinematic body is moved only by its transform; making it dynamic wakes it.</summary>
        public bool isKinematic
        {
            get => kinematic;
            set { if (kinematic && !value) sleeping = false; kinematic = value; }
        }

        public Quaternion rotation { get => transform.rotation; set => transform.rotation = value; }

        public void Sleep() { sleeping = true; vel = angVel = Vector3.zero; }

        public void MovePosition(Vector3 p) { transform.position = p; }
        public void MoveRotation(Quaternion q) { transform.rotation = q; }

        /// <summary>Force and Acceleration act over one fixed step, Impulse and VelocityChange at once; Force and Impulse divide by the mass.</summary>
        private Vector3 Change(Vector3 f, ForceMode mode)
        {
            if (mode == ForceMode.Force || mode == ForceMode.Impulse) f /= mass;
            return mode == ForceMode.Force || mode == ForceMode.Acceleration ? f * Time.fixedDeltaTime : f;
        }

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            if (!kinematic && force != Vector3.zero) velocity += Change(force, mode);
        }

        /// <summary>World torque; the inertia is taken as the mass.</summary>
        public void AddTorque(Vector3 torque, ForceMode mode = ForceMode.Force)
        {
            if (!kinematic && torque != Vector3.zero) angularVelocity += Change(torque, mode);
        }

        public void AddRelativeTorque(Vector3 torque, ForceMode mode = ForceMode.Force) => AddTorque(transform.rotation * torque, mode);

        /// <summary>Pushes away from the explosion point lowered by upwardsModifier; with a radius above 0 the force falls to zero at the radius and is nothing beyond.</summary>
        public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius, float upwardsModifier = 0f, ForceMode mode = ForceMode.Force)
        {
            Vector3 d = transform.position - explosionPosition;
            float dist = d.magnitude;
            if (explosionRadius > 0f && dist > explosionRadius) return;
            Vector3 dir = (d + Vector3.up * upwardsModifier).normalized;
            AddForce((dir == Vector3.zero ? Vector3.up : dir) * (explosionForce * (explosionRadius > 0f ? 1f - dist / explosionRadius : 1f)), mode);
        }
    }
}
