// Stand-in for Unity's Collider, SphereCollider, BoxCollider and Collision: the shapes Physics.Simulate tests (boxes by their world-axis bounds).
namespace UnityEngine
{
    public abstract class Collider : Component
    {
        [SerializeField] private bool m_Enabled = true;
        public bool isTrigger;

        public bool enabled { get => m_Enabled; set => m_Enabled = value; }

        /// <summary>The Rigidbody on this object or the nearest parent.</summary>
        public Rigidbody attachedRigidbody => GetComponentInParent<Rigidbody>();

        /// <summary>World-axis box around the shape.</summary>
        internal abstract void GetAabb(out Vector3 min, out Vector3 max);
    }

    public class SphereCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;

        internal Vector3 WorldCenter => transform.TransformPoint(center);

        /// <summary>Scaled by the largest axis of the lossy scale, as Unity.</summary>
        internal float WorldRadius
        {
            get
            {
                Vector3 s = transform.lossyScale;
                return radius * System.MathF.Max(System.MathF.Abs(s.x), System.MathF.Max(System.MathF.Abs(s.y), System.MathF.Abs(s.z)));
            }
        }

        internal override void GetAabb(out Vector3 min, out Vector3 max)
        {
            Vector3 c = WorldCenter, e = Vector3.one * WorldRadius;
            min = c - e;
            max = c + e;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        /// <summary>Bounds of the scaled, rotated box.</summary>
        internal override void GetAabb(out Vector3 min, out Vector3 max)
        {
            Vector3 h = Vector3.Scale(size, transform.lossyScale) * 0.5f, c = transform.TransformPoint(center), e = Vector3.zero;
            for (int i = 0; i < 3; i++)
            {
                Vector3 axis = Vector3.zero;
                axis[i] = h[i];
                axis = transform.rotation * axis;
                e += new Vector3(System.MathF.Abs(axis.x), System.MathF.Abs(axis.y), System.MathF.Abs(axis.z));
            }
            min = c - e;
            max = c + e;
        }
    }

    /// <summary>What OnCollisionEnter receives: the other side of the contact.</summary>
    public class Collision
    {
        public Collider collider { get; internal set; }
        public Rigidbody rigidbody { get; internal set; }
        public Vector3 relativeVelocity { get; internal set; }
        /// <summary>The other body's object, or the other collider's when it has no body.</summary>
        public GameObject gameObject => rigidbody != null ? rigidbody.gameObject : collider.gameObject;
        public Transform transform => gameObject.transform;
    }
}
