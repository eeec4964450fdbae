// Stand-in for Unity's Physics: gravity, OverlapSphere and the small fixed-step simulation (Simulate) that moves bodies and reports contacts.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Physics
    {
        /// <summary>Penetration up to this is touching, not overlapping.</summary>
        private const float Slop = 1E-04f;
        /// <summary>Shapes closer than this touch: losing such a contact wakes a sleeping body.</summary>
        private const float Margin = 0.01f;
        /// <summary>A continuing contact wakes a sleeping body only when approaching faster than this.</summary>
        private const float WakeSpeed = 0.5f;

        public static Vector3 gravity { get; set; } = new Vector3(0f, -9.81f, 0f);

        private struct Entry
        {
            public Collider col;
            public Rigidbody body;
            public Vector3 min, max;
        }

        /// <summary>Layer pairs that never collide (the project's layer collision matrix).</summary>
        private static HashSet<int> ignoredLayerPairs = new HashSet<int>();

        public static void IgnoreLayerCollision(int layer1, int layer2) { ignoredLayerPairs.Add(LayerPair(layer1, layer2)); }

        private static int LayerPair(int a, int b) => Mathf.Min(a, b) * 32 + Mathf.Max(a, b);

        private static HashSet<long> previousOverlaps = new HashSet<long>();
        private static Dictionary<long, (Rigidbody, Rigidbody)> previousTouches = new Dictionary<long, (Rigidbody, Rigidbody)>();

        private static Entry Make(Collider c)
        {
            var e = new Entry { col = c };
            c.GetAabb(out e.min, out e.max);
            return e;
        }

        /// <summary>Enabled colliders on active objects, within layerMask, overlapping the sphere (triggers included).</summary>
        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = -1)
        {
            var result = new List<Collider>();
            foreach (var c in Object.FindObjectsOfType<Collider>())
                if (c.enabled && (layerMask & (1 << c.gameObject.layer)) != 0 && Depth(position, radius, Make(c), out _) > 0f)
                    result.Add(c);
            return result.ToArray();
        }

        /// <summary>
        /// One physics step: awake dynamic bodies fall and move; overlaps that begin this step send
        /// OnTriggerEnter, or are pushed apart with momentum exchanged along the normal (no bounce)
        /// and send OnCollisionEnter; continuing contacts are only pushed apart. A sleeping body
        /// wakes when hit, pushed hard, or left by something it touched.
        /// </summary>
        public static void Simulate(float step)
        {
            foreach (var b in Object.FindObjectsOfType<Rigidbody>())
            {
                if (b.isKinematic || b.sleeping) continue;
                if (b.useGravity) b.velocity += gravity * step;
                Transform t = b.transform;
                t.position += b.velocity * step;
                Vector3 w = b.angularVelocity;
                if (w != Vector3.zero) t.rotation = Quaternion.AngleAxis(w.magnitude * step * Mathf.Rad2Deg, w) * t.rotation;
            }

            var entries = new List<Entry>();
            foreach (var c in Object.FindObjectsOfType<Collider>())
            {
                if (!c.enabled) continue;
                var e = Make(c);
                e.body = c.attachedRigidbody;
                entries.Add(e);
            }
            entries.Sort((p, q) => p.min.x.CompareTo(q.min.x));

            var overlaps = new HashSet<long>();
            var touches = new Dictionary<long, (Rigidbody, Rigidbody)>();
            var contacts = new List<(Entry a, Entry b, Vector3 n, float depth, bool begin)>();
            for (int i = 0; i < entries.Count; i++)
            {
                Entry a = entries[i];
                for (int j = i + 1; j < entries.Count && entries[j].min.x < a.max.x + Margin; j++)
                {
                    Entry b = entries[j];
                    if (a.body is null ? b.body is null : ReferenceEquals(a.body, b.body)) continue;
                    if (ignoredLayerPairs.Contains(LayerPair(a.col.gameObject.layer, b.col.gameObject.layer))) continue;
                    if (!Touch(a, b, out Vector3 n, out float depth)) continue;
                    int ia = a.col.GetInstanceID(), ib = b.col.GetInstanceID();
                    long key = ia < ib ? ((long)ia << 32) | (uint)ib : ((long)ib << 32) | (uint)ia;
                    if (!a.col.isTrigger && !b.col.isTrigger) touches[key] = (a.body, b.body);
                    if (depth <= Slop) continue;
                    overlaps.Add(key);
                    contacts.Add((a, b, n, depth, !previousOverlaps.Contains(key)));
                }
            }
            // A body left by something it touched (moved away, disabled or destroyed) wakes up.
            foreach (var t in previousTouches)
            {
                if (touches.ContainsKey(t.Key)) continue;
                Wake(t.Value.Item1);
                Wake(t.Value.Item2);
            }
            previousOverlaps = overlaps;
            previousTouches = touches;

            foreach (var c in contacts)
            {
                if (!c.a.col.enabled || !c.b.col.enabled) continue;
                if (!c.a.col.isTrigger && !c.b.col.isTrigger) Respond(c.a, c.b, c.n, c.depth, c.begin);
                else if (c.begin)
                {
                    SendTo(c.a, "OnTriggerEnter", c.b.col);
                    SendTo(c.b, "OnTriggerEnter", c.a.col);
                }
            }
        }

        private static bool Dynamic(Rigidbody b) => b != null && !b.isKinematic;

        private static void Wake(Rigidbody b)
        {
            if (Dynamic(b)) b.sleeping = false;
        }

        /// <summary>Moves a out of b along n by their inverse masses (kinematic, static or sleeping = infinite mass) and removes their approach speed.</summary>
        private static void Respond(Entry a, Entry b, Vector3 n, float depth, bool begin)
        {
            Rigidbody ra = a.body, rb = b.body;
            bool dynA = Dynamic(ra), dynB = Dynamic(rb);
            if (!dynA && !dynB) return;
            Vector3 va = dynA ? ra.velocity : Vector3.zero, vb = dynB ? rb.velocity : Vector3.zero;
            float vn = Vector3.Dot(vb - va, n);
            if (begin || -vn > WakeSpeed)
            {
                Wake(ra);
                Wake(rb);
            }
            float ma = dynA && !ra.sleeping ? 1f / ra.mass : 0f, mb = dynB && !rb.sleeping ? 1f / rb.mass : 0f;
            if (ma + mb > 0f)
            {
                float k = depth / (ma + mb), jn = vn < 0f ? -vn / (ma + mb) : 0f;
                if (ma > 0f)
                {
                    ra.transform.position -= n * (k * ma);
                    ra.velocity -= n * (jn * ma);
                }
                if (mb > 0f)
                {
                    rb.transform.position += n * (k * mb);
                    rb.velocity += n * (jn * mb);
                }
            }
            if (!begin) return;
            SendTo(a, "OnCollisionEnter", new Collision { collider = b.col, rigidbody = rb, relativeVelocity = vb - va });
            SendTo(b, "OnCollisionEnter", new Collision { collider = a.col, rigidbody = ra, relativeVelocity = va - vb });
        }

        /// <summary>Sends to the collider's object, and to its body's object when that is another one.</summary>
        private static void SendTo(Entry e, string message, object arg)
        {
            GameObject go = e.col.gameObject;
            Messages.Send(go, message, arg);
            if (e.body is not null && !ReferenceEquals(e.body.gameObject, go)) Messages.Send(e.body.gameObject, message, arg);
        }

        /// <summary>Contact within Margin: depth is the penetration (negative for a gap), n points from a to b.</summary>
        private static bool Touch(Entry a, Entry b, out Vector3 n, out float depth)
        {
            n = Vector3.zero;
            depth = -1f;
            if (a.max.y + Margin <= b.min.y || b.max.y + Margin <= a.min.y || a.max.z + Margin <= b.min.z || b.max.z + Margin <= a.min.z) return false;
            if (a.col is SphereCollider sa)
            {
                depth = Depth(sa.WorldCenter, sa.WorldRadius, b, out n);
                n = -n;
            }
            else if (b.col is SphereCollider sb)
            {
                depth = Depth(sb.WorldCenter, sb.WorldRadius, a, out n);
            }
            else
            {
                depth = float.MaxValue;
                for (int i = 0; i < 3; i++)
                {
                    float o = System.MathF.Min(a.max[i], b.max[i]) - System.MathF.Max(a.min[i], b.min[i]);
                    if (o >= depth) continue;
                    depth = o;
                    n = Vector3.zero;
                    n[i] = b.min[i] + b.max[i] > a.min[i] + a.max[i] ? 1f : -1f;
                }
            }
            return depth > -Margin;
        }

        /// <summary>Penetration of a sphere into a shape (a sphere, or a box by its world-axis bounds); n points from the shape to the sphere.</summary>
        private static float Depth(Vector3 c, float r, Entry shape, out Vector3 n)
        {
            Vector3 d;
            if (shape.col is SphereCollider s)
            {
                d = c - s.WorldCenter;
                n = d == Vector3.zero ? Vector3.up : d.normalized;
                return r + s.WorldRadius - d.magnitude;
            }
            d = c - new Vector3(Mathf.Clamp(c.x, shape.min.x, shape.max.x), Mathf.Clamp(c.y, shape.min.y, shape.max.y), Mathf.Clamp(c.z, shape.min.z, shape.max.z));
            float dist = d.magnitude, depth = float.MaxValue;
            n = d / dist;
            if (dist > 0f) return r - dist;
            // Centre inside the box: out through the nearest face.
            for (int i = 0; i < 3; i++)
            {
                float lo = c[i] - shape.min[i], hi = shape.max[i] - c[i];
                if (lo < depth) { depth = lo; n = Vector3.zero; n[i] = -1f; }
                if (hi < depth) { depth = hi; n = Vector3.zero; n[i] = 1f; }
            }
            return depth + r;
        }
    }
}
