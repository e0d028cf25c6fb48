// Stand-in for the Unity engine: physics (colliders as boxes, casts, rigidbodies, contact and trigger messages).
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public enum ForceMode { Force = 0, Impulse = 1, VelocityChange = 2, Acceleration = 5 }
    /// <summary>
    /// No members, unlike Unity's Discrete and Continuous modes, so only the default value exists,
    /// and Step never reads the setting.
    /// </summary>
    public enum CollisionDetectionMode { }

    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger;
        public Rigidbody attachedRigidbody => GetComponentInParent<Rigidbody>();
        /// <summary>
        /// Every collider acts through this world-aligned box in casts, overlaps and contacts, so a
        /// turned box or a capsule takes up more room than in Unity, which uses the true shape.
        /// </summary>
        public Bounds bounds => Box();
        internal virtual Bounds Box() => new Bounds(transform.position, Vector3.zero);
        internal bool Usable => this != null && enabled && gameObject.activeInHierarchy;

        // World AABB of a local box: the 8 corners through the transform.
        internal Bounds LocalBox(Vector3 c, Vector3 size)
        {
            Vector3 e = size * 0.5f, min = Vector3.one * float.MaxValue, max = Vector3.one * float.MinValue;
            for (int i = 0; i < 8; i++)
            {
                Vector3 p = transform.TransformPoint(c + new Vector3((i & 1) == 0 ? -e.x : e.x, (i & 2) == 0 ? -e.y : e.y, (i & 4) == 0 ? -e.z : e.z));
                min = Vector3.Min(min, p); max = Vector3.Max(max, p);
            }
            Bounds b = new Bounds(); b.SetMinMax(min, max); return b;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;
        internal override Bounds Box() => LocalBox(center, size);
    }

    public class CapsuleCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;
        public float height = 2f;
        public int direction = 1; // 0 X, 1 Y, 2 Z
        // Box around the two end spheres, so turning about the capsule's axis keeps the box.
        internal override Bounds Box()
        {
            Vector3 s = transform.lossyScale, axis = direction == 0 ? Vector3.right : direction == 2 ? Vector3.forward : Vector3.up;
            float sa = Mathf.Abs(Physics.Get(s, direction)), sr = 0f;
            for (int i = 0; i < 3; i++) if (i != direction) sr = Mathf.Max(sr, Mathf.Abs(Physics.Get(s, i)));
            float r = radius * sr, half = Mathf.Max(height * sa * 0.5f - r, 0f);
            Vector3 c = transform.TransformPoint(center), d = transform.rotation * axis * half;
            Bounds b = new Bounds(); b.SetMinMax(Vector3.Min(c - d, c + d) - Vector3.one * r, Vector3.Max(c - d, c + d) + Vector3.one * r);
            return b;
        }
    }

    /// <summary>
    /// Unity's Rigidbody also has position, MovePosition, constraints and interpolation, which this
    /// stub leaves out.
    /// </summary>
    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public Vector3 angularVelocity;
        public float mass = 1f;
        public float drag;
        public float angularDrag = 0.05f;
        public bool useGravity = true;
        public bool isKinematic;
        public CollisionDetectionMode collisionDetectionMode;
        internal Vector3 accel, lastMove; // accumulated Force/Acceleration; this step's move

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            if (isKinematic) return;
            float m = Mathf.Max(mass, 1e-7f);
            switch (mode)
            {
                case ForceMode.Force: accel += force / m; break;
                case ForceMode.Acceleration: accel += force; break;
                case ForceMode.Impulse: velocity += force / m; break;
                default: velocity += force; break;
            }
        }
        public void AddForce(float x, float y, float z, ForceMode mode = ForceMode.Force) => AddForce(new Vector3(x, y, z), mode);
        public void AddRelativeForce(Vector3 force, ForceMode mode = ForceMode.Force) => AddForce(transform.TransformDirection(force), mode);
        public void AddRelativeForce(float x, float y, float z, ForceMode mode = ForceMode.Force) => AddRelativeForce(new Vector3(x, y, z), mode);

        // Torque acts on angular velocity with the mass as inertia; Force/Acceleration over one fixed step.
        public void AddTorque(Vector3 torque, ForceMode mode = ForceMode.Force)
        {
            // Unity divides torque by the inertia tensor, not the mass, so the same torque gives a
            // different spin rate here.
            if (isKinematic) return;
            float m = Mathf.Max(mass, 1e-7f);
            if (mode == ForceMode.Force || mode == ForceMode.Impulse) torque /= m;
            if (mode == ForceMode.Force || mode == ForceMode.Acceleration) torque *= Time.fixedDeltaTime;
            angularVelocity += torque;
        }

        public void AddExplosionForce(float force, Vector3 position, float radius, float upwardsModifier = 0f, ForceMode mode = ForceMode.Force)
        {
            Vector3 dir = transform.position - (position - Vector3.up * upwardsModifier);
            float d = Vector3.Distance(transform.position, position);
            if (radius > 0f && d > radius) return;
            AddForce((dir.sqrMagnitude > 0f ? dir.normalized : Vector3.up) * (radius > 0f ? force * (1f - d / radius) : force), mode);
        }

        /// <summary>
        /// Sets the rotation at once, unlike Unity, which applies it during the next physics step.
        /// </summary>
        public void MoveRotation(Quaternion rot) { transform.rotation = rot; }
    }

    /// <summary>
    /// Only distance and collider are filled; Unity's point, normal and other hit fields are
    /// absent.
    /// </summary>
    public struct RaycastHit
    {
        public float distance;
        public Collider collider;
    }

    /// <summary>
    /// Unity's Collision also carries contacts, relativeVelocity and impulse; this one has none of
    /// them.
    /// </summary>
    public class Collision
    {
        public Collider collider;
        public Rigidbody rigidbody;
        public GameObject gameObject => rigidbody != null ? rigidbody.gameObject : collider.gameObject;
    }

    public static class Physics
    {
        public static Vector3 gravity = new Vector3(0f, -9.81f, 0f);
        const float Eps = 1e-3f, Skin = 0.01f, MaxAngular = 7f;

        // Unordered collider pairs compared by reference.
        sealed class PairCmp : IEqualityComparer<(Collider, Collider)>
        {
            public bool Equals((Collider, Collider) a, (Collider, Collider) b) =>
                (ReferenceEquals(a.Item1, b.Item1) && ReferenceEquals(a.Item2, b.Item2)) || (ReferenceEquals(a.Item1, b.Item2) && ReferenceEquals(a.Item2, b.Item1));
            public int GetHashCode((Collider, Collider) p) => RuntimeHelpers.GetHashCode(p.Item1) ^ RuntimeHelpers.GetHashCode(p.Item2);
        }
        static readonly HashSet<(Collider, Collider)> ignored = new HashSet<(Collider, Collider)>(new PairCmp());
        static Dictionary<(Collider, Collider), bool> touching = new Dictionary<(Collider, Collider), bool>(new PairCmp());

        internal static void Clear() { ignored.Clear(); touching.Clear(); }

        public static void IgnoreCollision(Collider a, Collider b, bool ignore = true)
        {
            if (ignore) ignored.Add((a, b)); else ignored.Remove((a, b));
        }

        internal static float Get(Vector3 v, int i) => i == 0 ? v.x : i == 1 ? v.y : v.z;
        static Vector3 With(Vector3 v, int i, float f) { if (i == 0) v.x = f; else if (i == 1) v.y = f; else v.z = f; return v; }

        static List<Collider> Colliders()
        {
            var list = new List<Collider>();
            foreach (Collider c in Engine.Live<Collider>()) if (c.Usable) list.Add(c);
            return list;
        }

        // ---- Queries: ray against each collider's box (inflated by the sphere's radius). ----
        static List<RaycastHit> Cast(Vector3 origin, float radius, Vector3 direction, float maxDistance, bool keepStartInside)
        {
            var hits = new List<RaycastHit>();
            if (direction.sqrMagnitude == 0f) return hits;
            Vector3 d = direction.normalized;
            foreach (Collider c in Colliders())
            {
                Bounds b = c.bounds; b.Expand(radius * 2f);
                Vector3 min = b.min, max = b.max;
                if (Inside(origin, min, max))
                {
                    if (keepStartInside) hits.Add(new RaycastHit { collider = c, distance = 0f });
                    continue;
                }
                float tmin = 0f, tmax = maxDistance; int axis = -1;
                bool miss = false;
                for (int i = 0; i < 3 && !miss; i++)
                {
                    float o = Get(origin, i), di = Get(d, i), lo = Get(min, i), hi = Get(max, i);
                    if (Mathf.Abs(di) < 1e-9f) { if (o < lo || o > hi) miss = true; continue; }
                    float t1 = (lo - o) / di, t2 = (hi - o) / di;
                    if (t1 > t2) { float t = t1; t1 = t2; t2 = t; }
                    if (t1 > tmin) { tmin = t1; axis = i; }
                    if (t2 < tmax) tmax = t2;
                    if (tmin > tmax) miss = true;
                }
                if (miss || axis < 0) continue;
                hits.Add(new RaycastHit { collider = c, distance = tmin });
            }
            hits.Sort((a, b) => a.distance.CompareTo(b.distance));
            return hits;
        }

        static bool Inside(Vector3 p, Vector3 min, Vector3 max) =>
            p.x > min.x && p.x < max.x && p.y > min.y && p.y < max.y && p.z > min.z && p.z < max.z;

        static bool First(List<RaycastHit> hits, out RaycastHit hit)
        {
            hit = hits.Count > 0 ? hits[0] : default;
            return hits.Count > 0;
        }

        /// <summary>
        /// No layer mask or trigger option, unlike Unity; every usable collider, triggers included,
        /// is tested.
        /// </summary>
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity)
            => First(Cast(origin, 0f, direction, maxDistance, false), out hitInfo);
        public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo)
            => Raycast(start, end - start, out hitInfo, (end - start).magnitude);
        public static bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity)
            => First(Cast(origin, radius, direction, maxDistance, false), out hitInfo);
        // As in Unity, colliders the sphere overlaps at the start come back with distance 0.
        public static RaycastHit[] SphereCastAll(Vector3 origin, float radius, Vector3 direction, float maxDistance = float.PositiveInfinity)
            => Cast(origin, radius, direction, maxDistance, true).ToArray();

        public static Collider[] OverlapSphere(Vector3 position, float radius)
        {
            var list = new List<Collider>();
            foreach (Collider c in Colliders())
            {
                Bounds b = c.bounds;
                if ((Vector3.Max(b.min, Vector3.Min(position, b.max)) - position).sqrMagnitude <= radius * radius) list.Add(c);
            }
            return list.ToArray();
        }

        // ---- Simulation, called by the core after each fixed step's FixedUpdate calls. ----
        internal static void Step(float dt)
        {
            ignored.RemoveWhere(p => p.Item1 == null || p.Item2 == null);
            var cols = Colliders();
            int n = cols.Count;
            var bnd = new Bounds[n]; var rbs = new Rigidbody[n];
            for (int i = 0; i < n; i++) { bnd[i] = cols[i].bounds; rbs[i] = cols[i].attachedRigidbody; }
            foreach (Rigidbody rb in Engine.Live<Rigidbody>())
            {
                if (rb == null || !rb.gameObject.activeInHierarchy) continue;
                rb.lastMove = Vector3.zero;
                if (rb.isKinematic) { rb.accel = Vector3.zero; continue; }
                Vector3 v = rb.velocity + (rb.accel + (rb.useGravity ? gravity : Vector3.zero)) * dt;
                rb.accel = Vector3.zero;
                v *= 1f / (1f + rb.drag * dt);
                Vector3 w = rb.angularVelocity * (1f / (1f + rb.angularDrag * dt));
                if (w.magnitude > MaxAngular) w = w.normalized * MaxAngular;
                rb.angularVelocity = w;
                bool turned = w.sqrMagnitude > 0f;
                if (turned) rb.transform.rotation = Quaternion.AngleAxis(w.magnitude * dt * Mathf.Rad2Deg, w.normalized) * rb.transform.rotation;

                // Own solid boxes and the solid boxes they can hit.
                var own = new List<Bounds>(); var others = new List<Bounds>(); var mine = new List<Collider>();
                for (int i = 0; i < n; i++)
                {
                    if (!ReferenceEquals(rbs[i], rb)) continue;
                    if (turned) bnd[i] = cols[i].bounds;
                    if (!cols[i].isTrigger) { own.Add(bnd[i]); mine.Add(cols[i]); }
                }
                if (own.Count > 0)
                    for (int i = 0; i < n; i++)
                        if (!cols[i].isTrigger && !ReferenceEquals(rbs[i], rb) && !IgnoredWith(cols[i], mine)) others.Add(bnd[i]);

                // Unlike Unity, a contact only stops motion along the axis that hit: there is no
                // bounce, no friction and no turn caused by a hit.
                Vector3 offset = Vector3.zero;
                // Push out of anything already overlapping, along the shallowest axis.
                foreach (Bounds o in others)
                    foreach (Bounds b0 in own)
                    {
                        Bounds b = Moved(b0, offset);
                        int axis = -1; float best = float.MaxValue, sign = 0f;
                        for (int i = 0; i < 3; i++)
                        {
                            float up = Get(o.max, i) - Get(b.min, i), down = Get(b.max, i) - Get(o.min, i);
                            float pen = Mathf.Min(up, down);
                            if (pen <= Eps) { axis = -1; break; }
                            if (pen < best) { best = pen; axis = i; sign = up < down ? 1f : -1f; }
                        }
                        if (axis < 0) continue;
                        offset = With(offset, axis, Get(offset, axis) + sign * best);
                        if (Get(v, axis) * sign < 0f) v = With(v, axis, 0f);
                    }
                // Move per axis, stopping at the first solid surface met.
                for (int a = 0; a < 3; a++)
                {
                    float delta = Get(v, a) * dt;
                    if (delta == 0f) continue;
                    float allowed = delta;
                    foreach (Bounds b0 in own)
                    {
                        Bounds b = Moved(b0, offset);
                        foreach (Bounds o in others)
                        {
                            if (!OverlapOthers(b, o, a)) continue;
                            if (delta > 0f && Get(o.min, a) >= Get(b.max, a) - Eps && Get(o.min, a) < Get(b.max, a) + allowed)
                                allowed = Mathf.Max(Get(o.min, a) - Get(b.max, a), -Eps);
                            else if (delta < 0f && Get(o.max, a) <= Get(b.min, a) + Eps && Get(o.max, a) > Get(b.min, a) + allowed)
                                allowed = Mathf.Min(Get(o.max, a) - Get(b.min, a), Eps);
                        }
                    }
                    if (allowed != delta) v = With(v, a, 0f);
                    offset = With(offset, a, Get(offset, a) + allowed);
                }
                rb.velocity = v;
                rb.lastMove = offset;
                if (offset == Vector3.zero) continue;
                rb.transform.position += offset;
                for (int i = 0; i < n; i++) if (ReferenceEquals(rbs[i], rb)) bnd[i] = Moved(bnd[i], offset);
            }
            Contacts(cols, rbs, bnd);
        }

        static Bounds Moved(Bounds b, Vector3 offset) { b.center += offset; return b; }
        static Bounds Swept(Bounds b, Rigidbody r) { if (r != null && r.lastMove != Vector3.zero) b.Encapsulate(Moved(b, -r.lastMove)); return b; }

        // Overlap on the two axes other than a (touching does not count).
        static bool OverlapOthers(Bounds b, Bounds o, int a)
        {
            for (int i = 0; i < 3; i++)
                if (i != a && (Get(b.min, i) >= Get(o.max, i) - Eps || Get(o.min, i) >= Get(b.max, i) - Eps)) return false;
            return true;
        }

        static bool IgnoredWith(Collider c, List<Collider> mine)
        {
            if (ignored.Count == 0) return false;
            foreach (Collider m in mine) if (ignored.Contains((m, c))) return true;
            return false;
        }

        // ---- Contacts and triggers: compare this step's touching pairs with the last step's. ----
        static void Contacts(List<Collider> cols, Rigidbody[] rbs, Bounds[] bnd)
        {
            var now = new Dictionary<(Collider, Collider), bool>(new PairCmp());
            for (int i = 0; i < cols.Count; i++)
                for (int j = i + 1; j < cols.Count; j++)
                {
                    Rigidbody ra = rbs[i], rb = rbs[j];
                    if ((ra != null && ReferenceEquals(ra, rb)) || ignored.Contains((cols[i], cols[j]))) continue;
                    bool trig = cols[i].isTrigger || cols[j].isTrigger;
                    if (trig ? (ra == null && rb == null) : !((ra != null && !ra.isKinematic) || (rb != null && !rb.isKinematic))) continue;
                    Bounds a = bnd[i], b = bnd[j];
                    if (!trig) a.Expand(Skin * 2f);
                    else { a = Swept(a, ra); b = Swept(b, rb); } // a fast body still meets a trigger it passed
                    if (a.Intersects(b)) now[(cols[i], cols[j])] = trig;
                }
            var before = touching;
            touching = now;
            foreach (var p in now) Send(p.Key.Item1, p.Key.Item2, p.Value, before.ContainsKey(p.Key) ? "Stay" : "Enter");
            foreach (var p in before) if (!now.ContainsKey(p.Key)) Send(p.Key.Item1, p.Key.Item2, p.Value, "Exit");
        }

        static void Send(Collider a, Collider b, bool trig, string phase)
        {
            Side(a, b, trig, phase);
            Side(b, a, trig, phase);
        }

        // Message to self's object (and its rigidbody's object when different) about other.
        static void Side(Collider self, Collider other, bool trig, string phase)
        {
            if (self == null || !self.gameObject.activeInHierarchy || ReferenceEquals(other, null)) return; // a destroyed other still gets its Exit
            Rigidbody rs = self.attachedRigidbody;
            object arg = trig ? other : new Collision { collider = other, rigidbody = other.attachedRigidbody };
            string method = (trig ? "OnTrigger" : "OnCollision") + phase;
            Engine.Message(self.gameObject, method, arg);
            if (rs != null && rs.gameObject != self.gameObject && rs.gameObject.activeInHierarchy) Engine.Message(rs.gameObject, method, arg);
        }
    }

    // 2D physics is not simulated; the scripts only reset these values.
    public enum CollisionDetectionMode2D { }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float angularVelocity, mass = 1f, gravityScale = 1f;
        public bool isKinematic;
        public CollisionDetectionMode2D collisionDetectionMode;
    }

    public static class Physics2D
    {
        /// <summary>
        /// Ignores its arguments; in Unity this call changes the 2D layer collision matrix.
        /// </summary>
        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true) { }
    }
}
