// Stand-in for Unity's 2D physics: Rigidbody2D, axis-aligned box colliders, contact messages,
// BoxCast and OverlapPointAll, run in each fixed step. Plain working physics, not Unity's code.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode2D { Force, Impulse }

    public struct LayerMask
    {
        public int value;
        public static implicit operator int(LayerMask mask) => mask.value;
        public static implicit operator LayerMask(int value) => new LayerMask { value = value };
    }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float mass = 1f;
        public float gravityScale = 1f;
        public bool isKinematic;
        public bool simulated = true;

        internal bool Dynamic => simulated && !isKinematic;

        public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force) =>
            velocity += force / mass * (mode == ForceMode2D.Impulse ? 1f : Time.fixedDeltaTime);
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 offset;

        /// <summary>
        /// Any collider but BoxCollider2D is a zero-size box at the object's position in this stub,
        /// with offset ignored, whereas Unity sizes it from its shape.
        /// </summary>
        public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);
        public Rigidbody2D attachedRigidbody => GetComponent<Rigidbody2D>();
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);

        public override Bounds bounds
        {
            get
            {
                Vector3 scale = transform.lossyScale;
                return new Bounds(transform.position + Vector3.Scale(offset, scale),
                    new Vector3(Math.Abs(size.x * scale.x), Math.Abs(size.y * scale.y), 0));
            }
        }
    }

    public class Collision2D
    {
        public Collider2D collider { get; internal set; }
        public GameObject gameObject => collider.gameObject;
        public Transform transform => collider.transform;
    }

    /// <summary>
    /// Holds only the collider and normal; the point, distance and fraction that Unity's hit
    /// reports are absent here.
    /// </summary>
    public struct RaycastHit2D
    {
        public Collider2D collider;
        public Vector2 normal;
    }

    public static class Physics2D
    {
        const float Touch = 1e-3f;
        public static Vector2 gravity = new Vector2(0, -9.81f);

        static HashSet<(Collider2D, Collider2D)> contacts = new HashSet<(Collider2D, Collider2D)>();

        internal static void Reset() => contacts = new HashSet<(Collider2D, Collider2D)>();

        /// <summary>Enabled colliders of active objects, less those of bodies that are not simulated.</summary>
        static List<Collider2D> Colliders() =>
            Engine.LiveObjects().Where(go => go.activeInHierarchy)
                .SelectMany(go => go.GetComponents<Collider2D>())
                .Where(c => c.enabled && (c.attachedRigidbody == null || c.attachedRigidbody.simulated)).ToList();

        internal static void Step(float dt)
        {
            List<Collider2D> colliders = Colliders();
            foreach (Rigidbody2D rb in Engine.LiveObjects().Where(go => go.activeInHierarchy).SelectMany(go => go.GetComponents<Rigidbody2D>()).ToList())
            {
                if (!rb.simulated || rb.Dead) continue;
                if (rb.isKinematic)
                {
                    rb.transform.position += (Vector3)(rb.velocity * dt);
                    continue;
                }
                rb.velocity += gravity * (rb.gravityScale * dt);
                MoveDynamic(rb, dt, colliders);
            }
            UpdateContacts(colliders);
        }

        /// <summary>Moves along x, then y, stopping at the surface of any solid collider of another object.</summary>
        static void MoveDynamic(Rigidbody2D rb, float dt, List<Collider2D> colliders)
        {
            Collider2D own = rb.GetComponents<Collider2D>().FirstOrDefault(c => c.enabled && !c.isTrigger);
            Vector2 step = rb.velocity * dt;
            if (own == null)
            {
                rb.transform.position += (Vector3)step;
                return;
            }
            List<Bounds> solids = colliders
                .Where(c => !c.isTrigger && !IsUnder(c.transform, rb.transform))
                .Select(c => c.bounds).ToList();
            for (int axis = 0; axis < 2; axis++)
            {
                float move = axis == 0 ? step.x : step.y;
                if (move == 0) continue;
                Bounds b = own.bounds;
                foreach (Bounds s in solids)
                {
                    if (!Overlaps(b, s, 1 - axis, -Touch)) continue;
                    float gap = move > 0 ? Min(s, axis) - Max(b, axis) : Max(s, axis) - Min(b, axis);
                    if (move > 0 ? gap >= -Touch && gap < move : gap <= Touch && gap > move)
                    {
                        move = move > 0 ? Math.Max(gap, 0) : Math.Min(gap, 0);
                        // Hitting a solid only zeroes velocity on that axis; nothing is pushed and
                        // no friction, bounce or mass exchange applies, unlike Unity's solver.
                        if (axis == 0) rb.velocity.x = 0; else rb.velocity.y = 0;
                    }
                }
                rb.transform.position += axis == 0 ? new Vector3(move, 0) : new Vector3(0, move);
            }
        }

        static bool IsUnder(Transform t, Transform root)
        {
            for (; !(t is null); t = t.parent)
                if (t == root) return true;
            return false;
        }

        static float Min(Bounds b, int axis) => axis == 0 ? b.min.x : b.min.y;
        static float Max(Bounds b, int axis) => axis == 0 ? b.max.x : b.max.y;

        /// <summary>Whether the boxes overlap on the axis by more than -slack (touching counts when slack is positive).</summary>
        static bool Overlaps(Bounds a, Bounds b, int axis, float slack) =>
            Min(a, axis) < Max(b, axis) + slack && Max(a, axis) > Min(b, axis) - slack;

        static void UpdateContacts(List<Collider2D> all)
        {
            var now = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < all.Count; i++)
                for (int j = i + 1; j < all.Count; j++)
                {
                    Collider2D a = all[i], b = all[j];
                    if (a.gameObject == b.gameObject || !Counts(a, b)) continue;
                    Bounds ba = a.bounds, bb = b.bounds;
                    if (Overlaps(ba, bb, 0, Touch) && Overlaps(ba, bb, 1, Touch)) now.Add(Order(a, b));
                }
            var before = contacts;
            contacts = now;
            // Only Enter and Exit messages are sent; unlike Unity, no Stay message follows while a
            // contact lasts.
            foreach (var pair in before.Where(p => !now.Contains(p)).ToList()) Notify(pair, "Exit");
            foreach (var pair in now.Where(p => !before.Contains(p)).ToList()) Notify(pair, "Enter");
        }

        static (Collider2D, Collider2D) Order(Collider2D a, Collider2D b) =>
            a.gameObject.order <= b.gameObject.order ? (a, b) : (b, a);

        static bool Counts(Collider2D a, Collider2D b)
        {
            Rigidbody2D ra = a.attachedRigidbody, rb = b.attachedRigidbody;
            if (a.isTrigger || b.isTrigger) return ra != null || rb != null;
            return (ra != null && ra.Dynamic) || (rb != null && rb.Dynamic);
        }

        static void Notify((Collider2D a, Collider2D b) pair, string phase)
        {
            if (pair.a.isTrigger || pair.b.isTrigger)
            {
                Engine.Send(pair.a.gameObject, "OnTrigger" + phase + "2D", pair.b);
                Engine.Send(pair.b.gameObject, "OnTrigger" + phase + "2D", pair.a);
            }
            else
            {
                Engine.Send(pair.a.gameObject, "OnCollision" + phase + "2D", new Collision2D { collider = pair.b });
                Engine.Send(pair.b.gameObject, "OnCollision" + phase + "2D", new Collision2D { collider = pair.a });
            }
        }

        static bool OnMask(Collider2D c, int layerMask) => (layerMask & (1 << c.gameObject.layer)) != 0;

        /// <summary>Sweeps an axis-aligned box from origin along direction; the nearest hit, or one whose collider is null.</summary>
        public static RaycastHit2D BoxCast(Vector2 origin, Vector2 size, float angle, Vector2 direction, float distance, int layerMask)
        {
            // The angle argument is never used, so the box always sweeps unrotated, unlike Unity,
            // which rotates it by that angle.
            Vector2 dir = direction.normalized;
            var best = new RaycastHit2D();
            float bestT = float.MaxValue;
            foreach (Collider2D c in Colliders().Where(c => OnMask(c, layerMask)))
            {
                Bounds b = c.bounds;
                float tEnter = float.MinValue, tExit = float.MaxValue;
                int enterAxis = -1;
                bool miss = false;
                for (int axis = 0; axis < 2 && !miss; axis++)
                {
                    float o = axis == 0 ? origin.x : origin.y, d = axis == 0 ? dir.x : dir.y, half = (axis == 0 ? size.x : size.y) / 2;
                    float lo = Min(b, axis) - half, hi = Max(b, axis) + half;
                    if (Math.Abs(d) < 1e-9)
                    {
                        miss = o <= lo + 1e-4f || o >= hi - 1e-4f;
                        continue;
                    }
                    float t1 = (lo - o) / d, t2 = (hi - o) / d;
                    if (Math.Min(t1, t2) > tEnter)
                    {
                        tEnter = Math.Min(t1, t2);
                        enterAxis = axis;
                    }
                    tExit = Math.Min(tExit, Math.Max(t1, t2));
                }
                if (miss || tExit < Math.Max(tEnter, 0) || tEnter > distance) continue;
                float t = Math.Max(tEnter, 0);
                if (t >= bestT) continue;
                bestT = t;
                Vector2 normal = tEnter <= 0 || enterAxis < 0 ? -dir
                    : enterAxis == 0 ? new Vector2(-Math.Sign(dir.x), 0) : new Vector2(0, -Math.Sign(dir.y));
                best = new RaycastHit2D { collider = c, normal = normal };
            }
            return best;
        }

        public static Collider2D[] OverlapPointAll(Vector2 point, int layerMask) =>
            Colliders().Where(c => OnMask(c, layerMask))
                .Where(c => point.x >= c.bounds.min.x && point.x <= c.bounds.max.x && point.y >= c.bounds.min.y && point.y <= c.bounds.max.y)
                .ToArray();
    }
}
