// Stand-in for UnityEngine's physics: colliders as world boxes, CharacterController, Rigidbody, trigger and collision messages, Raycast.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public struct Bounds
    {
        public Vector3 center, extents;

        public Bounds(Vector3 center, Vector3 size) { this.center = center; extents = size * 0.5f; }

        public Vector3 size { get { return extents * 2f; } set { extents = value * 0.5f; } }
        public Vector3 min { get { return center - extents; } }
        public Vector3 max { get { return center + extents; } }

        public bool Intersects(Bounds b)
        {
            Vector3 a0 = min, a1 = max, b0 = b.min, b1 = b.max;
            return a0.x <= b1.x && b0.x <= a1.x && a0.y <= b1.y && b0.y <= a1.y && a0.z <= b1.z && b0.z <= a1.z;
        }

        public bool Contains(Vector3 p)
        {
            Vector3 a0 = min, a1 = max;
            return p.x >= a0.x && p.x <= a1.x && p.y >= a0.y && p.y <= a1.y && p.z >= a0.z && p.z <= a1.z;
        }
    }

    [Flags]
    public enum CollisionFlags { None = 0, Sides = 1, Above = 2, Below = 4 }

    [Flags]
    public enum RigidbodyConstraints
    {
        None = 0, FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8, FreezeRotationX = 16, FreezeRotationY = 32,
        FreezeRotationZ = 64, FreezePosition = 14, FreezeRotation = 112, FreezeAll = 126
    }

    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;

        public Collider() { Physics.Register(this); }

        public Bounds bounds { get { return WorldBounds(); } }

        internal virtual Bounds WorldBounds() { return Physics.WorldBox(transform, Vector3.zero, Vector3.one); }
        internal bool Live { get { return this != null && enabled && gameObject != null && gameObject.activeInHierarchy; } }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center = Vector3.zero, size = Vector3.one;

        internal override Bounds WorldBounds() { return Physics.WorldBox(transform, center, size); }
    }

    public class CapsuleCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public float radius = 0.5f, height = 2f;
        public int direction = 1;

        /// <summary>
        /// The capsule collides as its bounding box, so its rounded ends and edges act like square
        /// corners. Unity uses the true capsule shape.
        /// </summary>
        internal override Bounds WorldBounds()
        {
            Vector3 s = new Vector3(2f * radius, 2f * radius, 2f * radius);
            s[direction] = Math.Max(height, 2f * radius);
            return Physics.WorldBox(transform, center, s);
        }
    }

    /// <summary>
    /// A MeshCollider here has no mesh. It collides as the unit cube from the base WorldBounds,
    /// scaled and turned by its transform, whereas Unity uses the shape of the assigned mesh.
    /// </summary>
    public class MeshCollider : Collider
    {
    }

    public class CharacterController : Collider
    {
        public float radius = 0.5f, height = 2f, stepOffset = 0.3f;
        public Vector3 center = Vector3.zero;
        public bool isGrounded { get; internal set; }

        public CollisionFlags Move(Vector3 motion) { return Physics.MoveController(this, motion); }

        internal override Bounds WorldBounds()
        {
            Transform t = transform;
            Vector3 o = Physics.ToWorld(t, Vector3.zero);
            float sx = (Physics.ToWorld(t, Vector3.right) - o).magnitude, sy = (Physics.ToWorld(t, Vector3.up) - o).magnitude;
            float sz = (Physics.ToWorld(t, Vector3.forward) - o).magnitude, r = radius * Math.Max(sx, sz);
            return new Bounds(Physics.ToWorld(t, center), new Vector3(2f * r, Math.Max(height * sy, 2f * r), 2f * r));
        }
    }

    public class Rigidbody : Component
    {
        public bool useGravity = true, isKinematic;
        public Vector3 velocity;
        public RigidbodyConstraints constraints;

        public Rigidbody() { Physics.Register(this); }
    }

    public class Collision
    {
        public readonly Collider collider;

        internal Collision(Collider c) { collider = c; }

        public GameObject gameObject { get { return collider.gameObject; } }
        public Transform transform { get { return collider.transform; } }
    }

    public class ControllerColliderHit
    {
        public Collider collider { get; internal set; }
        public Vector3 point { get; internal set; }
        public Vector3 normal { get; internal set; }
        public Vector3 moveDirection { get; internal set; }
        public GameObject gameObject { get { return collider.gameObject; } }
        public Transform transform { get { return collider.transform; } }
    }

    public static class Physics
    {
        public static Vector3 gravity = new Vector3(0f, -9.81f, 0f);
        const float Eps = 1e-4f, Skin = 0.01f, MaxStep = 0.1f;
        static readonly List<Collider> colliders = new List<Collider>();
        static readonly List<Rigidbody> rigidbodies = new List<Rigidbody>();
        static HashSet<(Collider, Collider)> triggers = new HashSet<(Collider, Collider)>();
        static HashSet<(Rigidbody, Collider)> contacts = new HashSet<(Rigidbody, Collider)>();

        internal static void Register(Collider c) { colliders.Add(c); }
        internal static void Register(Rigidbody r) { rigidbodies.Add(r); }

        internal static void Clear()
        {
            colliders.Clear();
            rigidbodies.Clear();
            triggers.Clear();
            contacts.Clear();
        }

        internal static Vector3 ToWorld(Transform t, Vector3 p)
        {
            for (; !ReferenceEquals(t, null); t = t.parent)
                p = t.localPosition + t.localRotation * Vector3.Scale(t.localScale, p);
            return p;
        }

        /// <summary>
        /// Every collider shape ends up as this world-aligned box around its rotated, scaled local
        /// box. For example, a BoxCollider of size 1 turned 45° about y covers about 1.41 in x and
        /// z here, while Unity keeps the turned box itself.
        /// </summary>
        internal static Bounds WorldBox(Transform t, Vector3 c, Vector3 size)
        {
            Vector3 o = ToWorld(t, Vector3.zero), ax = ToWorld(t, Vector3.right) - o, ay = ToWorld(t, Vector3.up) - o, az = ToWorld(t, Vector3.forward) - o;
            Vector3 h = size * 0.5f, e = Vector3.zero;
            for (int i = 0; i < 3; i++)
                e[i] = Math.Abs(ax[i]) * h.x + Math.Abs(ay[i]) * h.y + Math.Abs(az[i]) * h.z;
            return new Bounds(o + ax * c.x + ay * c.y + az * c.z, e * 2f);
        }

        static bool Under(Transform t, Transform root)
        {
            for (; !ReferenceEquals(t, null); t = t.parent)
                if (ReferenceEquals(t, root)) return true;
            return false;
        }

        internal static GameObject BodyOf(Collider c)
        {
            for (Transform t = c.transform; !ReferenceEquals(t, null); t = t.parent)
                if (t.GetComponent<Rigidbody>() != null || t.GetComponent<CharacterController>() != null) return t.gameObject;
            return null;
        }

        static bool Overlap(Bounds a, Bounds b)
        {
            Vector3 a0 = a.min, a1 = a.max, b0 = b.min, b1 = b.max;
            for (int i = 0; i < 3; i++)
                if (a1[i] - b0[i] <= Eps || b1[i] - a0[i] <= Eps) return false;
            return true;
        }

        static void Live(List<Collider> live, List<Bounds> box)
        {
            colliders.RemoveAll(c => c == null);
            foreach (Collider c in colliders)
            {
                if (!c.Live) continue;
                live.Add(c);
                box.Add(c.WorldBounds());
            }
        }

        static Vector3 Push(Bounds a, Bounds o, float stepUp)
        {
            if (!Overlap(a, o)) return Vector3.zero;
            Vector3 a0 = a.min, a1 = a.max, o0 = o.min, o1 = o.max;
            float up = o1.y - a0.y;
            if (up <= stepUp) return new Vector3(0f, up, 0f);
            Vector3 best = new Vector3(0f, up, 0f);
            for (int i = 0; i < 3; i++)
            {
                Vector3 p = Vector3.zero, n = Vector3.zero;
                p[i] = o1[i] - a0[i];
                n[i] = o0[i] - a1[i];
                if (p.sqrMagnitude < best.sqrMagnitude) best = p;
                if (n.sqrMagnitude < best.sqrMagnitude) best = n;
            }
            return best;
        }

        static Vector3 Sweep(List<Collider> own, List<Bounds> ownBox, List<Collider> oth, List<Bounds> othBox, Vector3 motion, float stepUp,
            List<(Collider, Collider, Vector3)> hits)
        {
            Vector3 off = Vector3.zero;
            int n = Math.Max(1, (int)Math.Ceiling(motion.magnitude / MaxStep));
            for (int s = 0; s < n; s++)
            {
                off += motion / n;
                for (int pass = 0; pass < 4; pass++)
                {
                    bool any = false;
                    for (int i = 0; i < own.Count; i++)
                        for (int k = 0; k < oth.Count; k++)
                        {
                            Bounds a = ownBox[i];
                            a.center += off;
                            Vector3 p = Push(a, othBox[k], stepUp);
                            if (p.sqrMagnitude == 0f) continue;
                            off += p;
                            any = true;
                            if (!hits.Exists(h => h.Item2 == oth[k])) hits.Add((own[i], oth[k], p.normalized));
                        }
                    if (!any) break;
                }
            }
            return off;
        }

        internal static CollisionFlags MoveController(CharacterController cc, Vector3 motion)
        {
            Transform t = cc.transform;
            CollisionFlags flags = CollisionFlags.None;
            var live = new List<Collider>();
            var box = new List<Bounds>();
            var oth = new List<Collider>();
            var othBox = new List<Bounds>();
            var hits = new List<(Collider, Collider, Vector3)>();
            Live(live, box);
            for (int i = 0; i < live.Count; i++)
                if (!live[i].isTrigger && !Under(live[i].transform, t)) { oth.Add(live[i]); othBox.Add(box[i]); }
            Bounds b = cc.WorldBounds();
            Vector3 off = Sweep(new List<Collider> { cc }, new List<Bounds> { b }, oth, othBox, motion, cc.stepOffset, hits);
            b.center += off;
            if (motion.y <= 0f)
                for (int k = 0; k < oth.Count; k++)
                {
                    Bounds o = othBox[k];
                    float gap = b.min.y - o.max.y;
                    if (gap >= -Eps && gap <= Skin && b.min.x < o.max.x - Eps && o.min.x < b.max.x - Eps && b.min.z < o.max.z - Eps && o.min.z < b.max.z - Eps
                        && !hits.Exists(h => h.Item2 == oth[k]))
                        hits.Add((cc, oth[k], Vector3.up));
                }
            t.position = t.position + off;
            foreach (var h in hits)
                flags |= h.Item3.y > 0.5f ? CollisionFlags.Below : h.Item3.y < -0.5f ? CollisionFlags.Above : CollisionFlags.Sides;
            cc.isGrounded = (flags & CollisionFlags.Below) != 0;
            foreach (var h in hits)
            {
                if (cc == null || h.Item2 == null) break;
                Bounds o = h.Item2.WorldBounds();
                Vector3 p = b.center;
                for (int i = 0; i < 3; i++) p[i] = Mathf.Clamp(p[i], o.min[i], o.max[i]);
                var hit = new ControllerColliderHit { collider = h.Item2, point = p, normal = h.Item3, moveDirection = motion.normalized };
                cc.gameObject.SendMessage("OnControllerColliderHit", hit, SendMessageOptions.DontRequireReceiver);
            }
            return flags;
        }

        static void MoveBody(Rigidbody rb, float dt, List<Collider> live, List<Bounds> box, HashSet<(Rigidbody, Collider)> now,
            List<(GameObject, string, Collision)> sends)
        {
            // Only position changes: a body never rotates, and after a hit its velocity just loses
            // the part pointing into the surface. Unity also resolves rotation, mass and friction.
            Vector3 v = rb.velocity;
            if (rb.useGravity) v += gravity * dt;
            for (int i = 0; i < 3; i++)
                if (((int)rb.constraints & (2 << i)) != 0) v[i] = 0f;
            rb.velocity = v;
            if (v.sqrMagnitude == 0f) return;
            Transform t = rb.transform;
            var own = new List<Collider>();
            var ownBox = new List<Bounds>();
            var oth = new List<Collider>();
            var othBox = new List<Bounds>();
            for (int i = 0; i < live.Count; i++)
            {
                if (live[i].isTrigger) continue;
                bool mine = Under(live[i].transform, t);
                (mine ? own : oth).Add(live[i]);
                (mine ? ownBox : othBox).Add(box[i]);
            }
            var hits = new List<(Collider, Collider, Vector3)>();
            Vector3 off = Sweep(own, ownBox, oth, othBox, v * dt, 0f, hits);
            t.position = t.position + off;
            foreach (var h in hits)
            {
                float d = Vector3.Dot(v, h.Item3);
                if (d < 0f) v -= h.Item3 * d;
                // Contacts that end send nothing; a pair missing from this step's set simply drops
                // out when contacts is replaced. Unity sends OnCollisionExit to both sides in that
                // case.
                string msg = contacts.Contains((rb, h.Item2)) ? "OnCollisionStay" : "OnCollisionEnter";
                now.Add((rb, h.Item2));
                sends.Add((rb.gameObject, msg, new Collision(h.Item2)));
                sends.Add((h.Item2.gameObject, msg, new Collision(h.Item1)));
            }
            rb.velocity = v;
        }

        internal static void Step()
        {
            var live = new List<Collider>();
            var box = new List<Bounds>();
            Live(live, box);
            rigidbodies.RemoveAll(r => r == null);
            var now = new HashSet<(Rigidbody, Collider)>();
            var sends = new List<(GameObject, string, Collision)>();
            foreach (Rigidbody rb in rigidbodies)
                if (rb.gameObject.activeInHierarchy && !rb.isKinematic)
                {
                    MoveBody(rb, Time.deltaTime, live, box, now, sends);
                    for (int i = 0; i < live.Count; i++)
                        if (Under(live[i].transform, rb.transform)) box[i] = live[i].WorldBounds();
                }
            contacts = now;
            foreach (var s in sends)
                if (s.Item1 != null) s.Item1.SendMessage(s.Item2, s.Item3, SendMessageOptions.DontRequireReceiver);

            live.Clear();
            box.Clear();
            Live(live, box);
            var bodies = new HashSet<GameObject>();
            foreach (Rigidbody rb in rigidbodies)
                if (rb != null && rb.gameObject.activeInHierarchy) bodies.Add(rb.gameObject);
            foreach (Collider c in live)
                if (c is CharacterController) bodies.Add(c.gameObject);
            var cur = new HashSet<(Collider, Collider)>();
            foreach (GameObject body in bodies)
            {
                Transform root = body.transform;
                for (int i = 0; i < live.Count; i++)
                {
                    if (!Under(live[i].transform, root)) continue;
                    for (int k = 0; k < live.Count; k++)
                        if ((live[i].isTrigger || live[k].isTrigger) && !Under(live[k].transform, root) && Overlap(box[i], box[k])
                            && !cur.Contains((live[k], live[i])))
                            cur.Add((live[i], live[k]));
                }
            }
            var old = triggers;
            triggers = cur;
            // Only enter and exit are sent. Pairs that stay overlapping get no message each step,
            // whereas Unity calls OnTriggerStay for them on every physics step.
            foreach (var p in cur)
                if (!old.Contains(p) && !old.Contains((p.Item2, p.Item1))) SendTrigger(p.Item1, p.Item2, "OnTriggerEnter");
            foreach (var p in old)
                if (!cur.Contains(p) && !cur.Contains((p.Item2, p.Item1)) && p.Item1.Live && p.Item2.Live) SendTrigger(p.Item1, p.Item2, "OnTriggerExit");
        }

        static void SendTrigger(Collider a, Collider b, string msg)
        {
            var to = new List<(GameObject, Collider)> { (a.gameObject, b), (b.gameObject, a), (BodyOf(a), b), (BodyOf(b), a) };
            var done = new HashSet<GameObject>();
            foreach (var r in to)
                if (r.Item1 != null && r.Item2 != null && done.Add(r.Item1))
                    r.Item1.SendMessage(msg, r.Item2, SendMessageOptions.DontRequireReceiver);
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance)
        {
            hitInfo = new RaycastHit();
            bool found = false;
            colliders.RemoveAll(c => c == null);
            foreach (Collider c in colliders)
            {
                // Triggers are always skipped here. Unity's Raycast hits triggers by default,
                // since Physics.queriesHitTriggers starts as true. Every other collider is tested
                // by its world-aligned box rather than its real shape.
                if (c.isTrigger || !c.Live) continue;
                Bounds b = c.WorldBounds();
                Vector3 b0 = b.min, b1 = b.max, n = Vector3.zero;
                float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
                bool miss = false;
                for (int i = 0; i < 3 && !miss; i++)
                {
                    float o = ray.origin[i], d = ray.direction[i];
                    if (Math.Abs(d) < 1e-8f)
                    {
                        miss = o < b0[i] || o > b1[i];
                        continue;
                    }
                    float t1 = (b0[i] - o) / d, t2 = (b1[i] - o) / d;
                    if (Math.Min(t1, t2) > tmin)
                    {
                        tmin = Math.Min(t1, t2);
                        n = Vector3.zero;
                        n[i] = d > 0f ? -1f : 1f;
                    }
                    tmax = Math.Min(tmax, Math.Max(t1, t2));
                }
                if (miss || tmin < 0f || tmin > tmax || tmin > distance || (found && tmin >= hitInfo.distance)) continue;
                found = true;
                hitInfo = new RaycastHit { point = ray.GetPoint(tmin), normal = n, distance = tmin, collider = c };
            }
            return found;
        }
    }
}
