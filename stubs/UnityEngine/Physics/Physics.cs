// Stand-in for UnityEngine.Physics and RaycastHit (Unity engine), written for the game's scripts.
// Plain box physics: the host loop calls Step after each FixedUpdate pass (set up by the module initializer below).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    /// <summary>
    /// Holds only the collider and the distance, while Unity's RaycastHit also gives the hit point,
    /// the normal and more.
    /// </summary>
    public struct RaycastHit
    {
        public Collider collider;
        public float distance;
    }

    public static class Physics
    {
        public static Vector3 gravity = new Vector3(0, -9.81f, 0);
        const float Eps = 1e-3f;

        [ModuleInitializer]
        internal static void Init()
        {
            StandIn.Host.PhysicsStep = Step;
            StandIn.Host.ResetHooks += () => { gravity = new Vector3(0, -9.81f, 0); touching.Clear(); };
        }

        static bool Live(Component c) => c != null && c.gameObject.activeInHierarchy;
        static List<Collider> Colliders() => Object.FindObjectsOfType<Collider>().Where(c => c.enabled && Live(c)).ToList();
        static float G(Vector3 v, int i) => i == 0 ? v.x : i == 1 ? v.y : v.z;
        static Vector3 Set(Vector3 v, int i, float f) { if (i == 0) v.x = f; else if (i == 1) v.y = f; else v.z = f; return v; }
        static bool Near(Bounds a, Bounds b, float e) // within e of each other on every axis
        {
            for (int i = 0; i < 3; i++)
                if (G(a.min, i) > G(b.max, i) + e || G(a.max, i) < G(b.min, i) - e) return false;
            return true;
        }

        // ---- queries ----
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity)
            => Cast(origin, Vector3.zero, direction, maxDistance, out hitInfo);
        public static bool Linecast(Vector3 start, Vector3 end)
            => Cast(start, Vector3.zero, end - start, Vector3.Distance(start, end), out _);
        /// <summary>
        /// The orientation argument is ignored and the box always stays axis-aligned, unlike Unity,
        /// which rotates the cast box.
        /// </summary>
        public static bool BoxCast(Vector3 center, Vector3 halfExtents, Vector3 direction, out RaycastHit hitInfo, Quaternion orientation, float maxDistance = float.PositiveInfinity)
            => Cast(center, halfExtents, direction, maxDistance, out hitInfo);

        public static Collider[] OverlapSphere(Vector3 position, float radius) => Colliders().Where(c =>
        {
            Bounds b = c.bounds; float d = 0;
            for (int i = 0; i < 3; i++) { float p = G(position, i), q = Math.Clamp(p, G(b.min, i), G(b.max, i)); d += (p - q) * (p - q); }
            return d <= radius * radius;
        }).ToArray();

        /// <summary>
        /// The orientation argument is ignored here too, so the tested box is axis-aligned whatever
        /// rotation Unity would apply.
        /// </summary>
        public static Collider[] OverlapBox(Vector3 center, Vector3 halfExtents, Quaternion orientation)
        {
            var box = new Bounds(center, halfExtents * 2f);
            return Colliders().Where(c => Near(c.bounds, box, -1e-6f)).ToArray();
        }

        // The box (a ray when half is zero) swept along dir: a slab test against each collider grown by half.
        // Colliders the box starts inside are skipped, as in Unity; one it only touches is hit at distance 0.
        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance = float.PositiveInfinity)
            => Hits(origin, Vector3.zero, direction, maxDistance).Select(h => h.hit).ToArray();
        static bool Cast(Vector3 o, Vector3 half, Vector3 dir, float max, out RaycastHit hit)
        {
            // Ordered by the entry point itself, before the distance is clamped at 0.
            hit = Hits(o, half, dir, max).OrderBy(h => h.tin).FirstOrDefault().hit;
            return hit.collider != null;
        }
        static IEnumerable<(RaycastHit hit, float tin)> Hits(Vector3 o, Vector3 half, Vector3 dir, float max)
        {
            float len = dir.magnitude; if (len == 0) yield break;
            dir = dir / len;
            foreach (var c in Colliders())
            {
                Bounds b = c.bounds; b.extents += half;
                float tin = float.NegativeInfinity, tout = float.PositiveInfinity; bool miss = false;
                for (int i = 0; i < 3 && !miss; i++)
                {
                    float p = G(o, i), d = G(dir, i), lo = G(b.min, i), hi = G(b.max, i);
                    if (Math.Abs(d) < 1e-7f) { miss = p <= lo + Eps || p >= hi - Eps; continue; }
                    float t1 = (lo - p) / d, t2 = (hi - p) / d;
                    tin = Math.Max(tin, Math.Min(t1, t2)); tout = Math.Min(tout, Math.Max(t1, t2));
                }
                if (miss || tin > tout || tin < -Eps || tin > max) continue;
                yield return (new RaycastHit { collider = c, distance = Math.Max(0, tin) }, tin);
            }
        }

        // ---- the fixed step ----
        static HashSet<(Component, Component)> touching = new HashSet<(Component, Component)>(new PairEq());

        internal static void Step(float dt)
        {
            var cols = Colliders();
            var solid = cols.Where(c => !c.isTrigger).ToList();
            var owned = solid.Select(c => (c, rb: c.attachedRigidbody)).ToList();
            // Each non-kinematic body slides one axis at a time and stops against the solid boxes
            // of every other body. Nothing is pushed, rotated or bounced, unlike in Unity's
            // physics engine.
            foreach (var rb in Object.FindObjectsOfType<Rigidbody>())
            {
                if (!Live(rb) || rb.isKinematic) continue;
                if (rb.useGravity) rb.velocity += gravity * dt;
                var own = owned.Where(p => ReferenceEquals(p.rb, rb)).Select(p => p.c).ToList();
                var others = owned.Where(p => !ReferenceEquals(p.rb, rb)).Select(p => p.c).ToList();
                foreach (int ax in new[] { 1, 0, 2 })
                {
                    float want = G(rb.velocity, ax) * dt, m = want;
                    if (m == 0) continue;
                    foreach (var a in own)
                    {
                        Bounds A = a.bounds;
                        foreach (var o in others)
                        {
                            Bounds B = o.bounds; bool side = true;
                            for (int i = 0; i < 3; i++)
                                if (i != ax && (G(A.min, i) >= G(B.max, i) - Eps || G(A.max, i) <= G(B.min, i) + Eps)) side = false;
                            if (!side) continue;
                            if (m > 0 && G(A.max, ax) <= G(B.min, ax) + Eps) m = Math.Min(m, G(B.min, ax) - G(A.max, ax));
                            if (m < 0 && G(A.min, ax) >= G(B.max, ax) - Eps) m = Math.Max(m, G(B.max, ax) - G(A.min, ax));
                        }
                    }
                    if (m != want) rb.velocity = Set(rb.velocity, ax, 0);
                    rb.transform.position = Set(rb.transform.position, ax, G(rb.transform.position, ax) + m);
                }
            }
            // contacts: 3D and 2D boxes that touch (within Eps) start, keep and stop touching
            var all = cols.Cast<Component>().Concat(Object.FindObjectsOfType<Collider2D>().Where(c => c.enabled && Live(c))).ToList();
            var now = new HashSet<(Component, Component)>(new PairEq());
            for (int i = 0; i < all.Count; i++)
                for (int j = i + 1; j < all.Count; j++)
                {
                    Component a = all[i], b = all[j];
                    if ((a is Collider) != (b is Collider) || a.gameObject == b.gameObject) continue;
                    // Touching pairs are reported even when neither of them has a Rigidbody. Unity
                    // sends trigger and collision messages only when at least one of the pair has
                    // a Rigidbody, or a Rigidbody2D in 2D.
                    var ra = Body(a); if (ra != null && ReferenceEquals(ra, Body(b))) continue;
                    if (!Near(Box(a), Box(b), Eps)) continue;
                    var k = touching.Contains((b, a)) ? (b, a) : (a, b);
                    now.Add(k);
                    Send(k.Item1, k.Item2, touching.Contains(k) ? "Stay" : "Enter");
                }
            foreach (var k in touching)
                if (!now.Contains(k) && Alive(k.Item1) && Alive(k.Item2)) Send(k.Item1, k.Item2, "Exit");
            touching = now;
        }

        static Bounds Box(Component c) => c is Collider d ? d.bounds : ((Collider2D)c).bounds;
        static bool Trigger(Component c) => c is Collider d ? d.isTrigger : ((Collider2D)c).isTrigger;
        static bool Alive(Component c) => Live(c) && (c is Collider d ? d.enabled : ((Collider2D)c).enabled);
        static Component Body(Component c) => c is Collider d ? d.attachedRigidbody : null;

        static void Send(Component a, Component b, string phase)
        {
            bool is2D = !(a is Collider);
            if (Trigger(a) || Trigger(b))
            {
                string name = "OnTrigger" + phase + (is2D ? "2D" : "");
                To(a, name, b); To(b, name, a);
            }
            else if (!is2D)
            {
                To(a, "OnCollision" + phase, new Collision((Collider)b));
                To(b, "OnCollision" + phase, new Collision((Collider)a));
            }
        }

        // The message goes to the collider's object and to the object of its rigidbody when that is another one.
        static void To(Component c, string name, object arg)
        {
            var go = c.gameObject; var rb = Body(c);
            if (go != null) go.SendMessage(name, arg, SendMessageOptions.DontRequireReceiver);
            if (rb != null && rb.gameObject != go) rb.gameObject.SendMessage(name, arg, SendMessageOptions.DontRequireReceiver);
        }

        sealed class PairEq : IEqualityComparer<(Component, Component)>
        {
            public bool Equals((Component, Component) x, (Component, Component) y) => ReferenceEquals(x.Item1, y.Item1) && ReferenceEquals(x.Item2, y.Item2);
            public int GetHashCode((Component, Component) p) => RuntimeHelpers.GetHashCode(p.Item1) * 31 + RuntimeHelpers.GetHashCode(p.Item2);
        }
    }
}
