// Stand-in for the Unity engine's 2D physics (Rigidbody2D, colliders, collision callbacks, raycasts).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    [Flags]
    public enum RigidbodyConstraints2D
    {
        None = 0, FreezePositionX = 1, FreezePositionY = 2, FreezePosition = 3, FreezeRotation = 4
    }

    public sealed class Rigidbody2D : Component
    {
        [SerializeField] Vector2 m_Velocity;
        [NonSerialized] internal float stillTime;
        /// <summary>Setting a velocity wakes the body up.</summary>
        public Vector2 velocity { get => m_Velocity; set { m_Velocity = value; stillTime = 0; } }
        public float angularVelocity;
        public float gravityScale = 1f;
        public float drag;
        public bool isKinematic;
        public RigidbodyConstraints2D constraints;
        public Vector2 position { get => transform.position; set => transform.position = new Vector3(value.x, value.y, transform.position.z); }
        /// <summary>A body sleeps once it has been still for half a second; new bodies are awake.</summary>
        public bool IsSleeping() => !isKinematic && stillTime >= 0.5f;
    }

    public class PhysicsMaterial2D : Object { public float bounciness; }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 offset;
        public PhysicsMaterial2D sharedMaterial;
        public Rigidbody2D attachedRigidbody => GetComponentInParent<Rigidbody2D>();
        public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);
    }

    public sealed class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);
        public override Bounds bounds
        {
            get
            {
                Vector3 s = transform.lossyScale;
                // The box is kept axis-aligned at its scaled size, so the object's rotation is
                // ignored, whereas Unity turns a BoxCollider2D with its transform.
                return new Bounds(transform.TransformPoint(offset), new Vector3(Math.Abs(size.x * s.x), Math.Abs(size.y * s.y), 0));
            }
        }
    }

    public sealed class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
        public float worldRadius { get { Vector3 s = transform.lossyScale; return radius * Math.Max(Math.Abs(s.x), Math.Abs(s.y)); } }
        public override Bounds bounds
        {
            get { float r = worldRadius; return new Bounds(transform.TransformPoint(offset), new Vector3(r * 2, r * 2, 0)); }
        }
    }

    public struct ContactPoint2D
    {
        public Vector2 point { get; internal set; }
    }

    public class Collision2D
    {
        public Collider2D collider { get; internal set; }
        public Rigidbody2D rigidbody => collider?.attachedRigidbody;
        public GameObject gameObject => collider?.gameObject;
        public ContactPoint2D[] contacts { get; internal set; } = Array.Empty<ContactPoint2D>();
    }

    public struct RaycastHit2D
    {
        public Vector2 point { get; internal set; }
        public Collider2D collider { get; internal set; }
        public Rigidbody2D rigidbody => collider?.attachedRigidbody;
        public static implicit operator bool(RaycastHit2D h) => h.collider != null;
    }
}

namespace UnityEngine
{
    public class Physics2D
    {
        public static Vector2 gravity = new Vector2(0, -9.81f);
        static HashSet<(int, int)> ignoredLayers = new HashSet<(int, int)>();
        static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();

        /// <summary>The project's layer collision matrix: host sets which layers pass through each other.</summary>
        public static void IgnoreLayerCollision(int a, int b, bool ignore = true)
        {
            if (ignore) { ignoredLayers.Add((a, b)); ignoredLayers.Add((b, a)); }
            else { ignoredLayers.Remove((a, b)); ignoredLayers.Remove((b, a)); }
        }

        /// <summary>One fixed step: moves the bodies, separates solid contacts, then sends the
        /// trigger and collision messages to both objects.</summary>
        internal static void Step(float dt)
        {
            var bodies = Engine.SceneObjects().Where(g => g.activeInHierarchy).SelectMany(g => g.GetComponents<Rigidbody2D>()).ToList();
            foreach (var b in bodies)
            {
                Vector2 v = b.velocity;
                if (!b.isKinematic)
                {
                    v += gravity * b.gravityScale * dt;
                    v *= 1f / (1f + b.drag * dt);
                }
                if ((b.constraints & RigidbodyConstraints2D.FreezePositionX) != 0) v.x = 0;
                if ((b.constraints & RigidbodyConstraints2D.FreezePositionY) != 0) v.y = 0;
                float still = b.stillTime;
                b.velocity = v;
                b.stillTime = v.sqrMagnitude < 1e-4f && Math.Abs(b.angularVelocity) < 0.1f ? still + dt : 0;
                b.transform.position += (Vector3)(v * dt);
                if ((b.constraints & RigidbodyConstraints2D.FreezeRotation) == 0 && b.angularVelocity != 0)
                    b.transform.Rotate(0, 0, b.angularVelocity * dt);
            }

            var colliders = Colliders().ToList();
            var now = new HashSet<(Collider2D, Collider2D)>();
            var messages = new List<Action>();
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider2D a = colliders[i], c = colliders[j];
                    Rigidbody2D ra = a.attachedRigidbody, rc = c.attachedRigidbody;
                    if ((ra == null && rc == null) || (ra != null && ra == rc)) continue;
                    if (ignoredLayers.Contains((a.gameObject.layer, c.gameObject.layer))) continue;
                    if (!Overlap(a, c, out Vector2 normal, out float depth, out Vector2 point)) continue;
                    var key = (a, c);
                    now.Add(key);
                    bool enter = !touching.Contains(key);
                    if (a.isTrigger || c.isTrigger)
                    {
                        string msg = enter ? "OnTriggerEnter2D" : "OnTriggerStay2D";
                        messages.Add(() => { Send(a, msg, c); Send(c, msg, a); });
                        continue;
                    }
                    Resolve(ra, rc, normal, depth, Bounciness(a, c));
                    // Only entering a solid contact sends a message here, and triggers get only
                    // Enter and Stay; Unity also sends OnCollisionStay2D, OnCollisionExit2D and
                    // OnTriggerExit2D.
                    if (enter)
                        messages.Add(() =>
                        {
                            var contact = new[] { new ContactPoint2D { point = point } };
                            Send(a, "OnCollisionEnter2D", new Collision2D { collider = c, contacts = contact });
                            Send(c, "OnCollisionEnter2D", new Collision2D { collider = a, contacts = contact });
                        });
                }
            touching = now;
            foreach (var m in messages) m();
        }

        /// <summary>To the collider's object and, when the body sits on a parent, to the body's object too.</summary>
        static void Send(Collider2D c, string message, object arg)
        {
            var targets = new List<GameObject> { c.gameObject };
            var body = c.attachedRigidbody;
            if (body != null && body.gameObject != c.gameObject) targets.Add(body.gameObject);
            // Disabled behaviours get no message here, while Unity delivers collision and trigger
            // messages to disabled MonoBehaviours as well.
            foreach (var g in targets)
                if (g) foreach (var mb in g.GetComponents<MonoBehaviour>()) if (mb.enabled) Messages.Send(mb, message, arg);
        }

        static float Bounciness(Collider2D a, Collider2D c) =>
            Math.Max(a.sharedMaterial?.bounciness ?? 0, c.sharedMaterial?.bounciness ?? 0);

        /// <summary>
        /// Every non-kinematic body weighs the same here, so two dynamic bodies share the push
        /// evenly; Unity's Rigidbody2D has a mass that weights the split.
        /// </summary>
        static float InvMass(Rigidbody2D b) => b == null || b.isKinematic ? 0 : 1f;

        /// <summary>Pushes the bodies apart along the normal (from a to c) and removes their closing speed.</summary>
        static void Resolve(Rigidbody2D ra, Rigidbody2D rc, Vector2 n, float depth, float bounce)
        {
            float ia = InvMass(ra), ic = InvMass(rc), sum = ia + ic;
            if (sum <= 0) return;
            if (ra != null && ia > 0) ra.transform.position -= (Vector3)(n * (depth * ia / sum));
            if (rc != null && ic > 0) rc.transform.position += (Vector3)(n * (depth * ic / sum));
            Vector2 va = ra != null ? ra.velocity : Vector2.zero, vc = rc != null ? rc.velocity : Vector2.zero;
            float vn = Vector2.Dot(vc - va, n);
            if (vn >= 0) return;
            float jn = -(1 + bounce) * vn / sum;
            if (ra != null && ia > 0) ra.velocity = va - n * (jn * ia);
            if (rc != null && ic > 0) rc.velocity = vc + n * (jn * ic);
        }

        static bool Overlap(Collider2D a, Collider2D c, out Vector2 n, out float depth, out Vector2 point)
        {
            n = Vector2.up; depth = 0; point = Vector2.zero;
            if (a is CircleCollider2D ca && c is CircleCollider2D cc)
            {
                Vector2 d = (Vector2)cc.bounds.center - (Vector2)ca.bounds.center;
                float r = ca.worldRadius + cc.worldRadius, m = d.magnitude;
                if (m >= r) return false;
                n = m > 1e-5f ? d / m : Vector2.up; depth = r - m;
                point = (Vector2)ca.bounds.center + n * ca.worldRadius;
                return true;
            }
            if (a is CircleCollider2D || c is CircleCollider2D)
            {
                bool flip = c is CircleCollider2D;
                var circle = (CircleCollider2D)(flip ? c : a);
                Bounds box = (flip ? a : c).bounds;
                Vector2 center = circle.bounds.center;
                Vector2 closest = box.ClosestPoint(center);
                Vector2 d = closest - center;
                float m = d.magnitude, r = circle.worldRadius;
                if (m >= r && !box.Contains(center)) return false;
                if (m > 1e-5f) { n = d / m; depth = r - m; }
                else
                {
                    // Centre inside the box: out through the nearest face.
                    float l = center.x - box.min.x, rt = box.max.x - center.x, b = center.y - box.min.y, t = box.max.y - center.y;
                    depth = Math.Min(Math.Min(l, rt), Math.Min(b, t));
                    n = depth == l ? new Vector2(1, 0) : depth == rt ? new Vector2(-1, 0) : depth == b ? Vector2.up : new Vector2(0, -1);
                    depth += r;
                }
                point = closest;
                if (flip) n = -n;
                return true;
            }
            Bounds ba = a.bounds, bc = c.bounds;
            float ox = Math.Min(ba.max.x, bc.max.x) - Math.Max(ba.min.x, bc.min.x);
            float oy = Math.Min(ba.max.y, bc.max.y) - Math.Max(ba.min.y, bc.min.y);
            if (ox <= 0 || oy <= 0) return false;
            if (ox < oy) { n = new Vector2(bc.center.x >= ba.center.x ? 1 : -1, 0); depth = ox; }
            else { n = new Vector2(0, bc.center.y >= ba.center.y ? 1 : -1); depth = oy; }
            point = new Vector2((Math.Max(ba.min.x, bc.min.x) + Math.Min(ba.max.x, bc.max.x)) / 2, (Math.Max(ba.min.y, bc.min.y) + Math.Min(ba.max.y, bc.max.y)) / 2);
            return true;
        }

        internal static IEnumerable<Collider2D> Colliders() =>
            Engine.SceneObjects().Where(g => g.activeInHierarchy).SelectMany(g => g.GetComponents<Collider2D>()).Where(c => c.enabled);

        /// <summary>The first collider on the layers of the mask that the ray meets within the distance.</summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            Vector2 d = direction.normalized;
            RaycastHit2D best = default;
            float bestT = float.MaxValue;
            foreach (var c in Colliders())
            {
                if ((layerMask & (1 << c.gameObject.layer)) == 0) continue;
                float t = c is CircleCollider2D circle ? RayCircle(origin, d, circle.bounds.center, circle.worldRadius) : RayBox(origin, d, c.bounds);
                if (t >= 0 && t <= distance && t < bestT)
                {
                    bestT = t;
                    best = new RaycastHit2D { collider = c, point = origin + d * t };
                }
            }
            return best;
        }

        static float RayCircle(Vector2 o, Vector2 d, Vector2 c, float r)
        {
            Vector2 m = o - c;
            float b = Vector2.Dot(m, d), cc = Vector2.Dot(m, m) - r * r;
            if (cc <= 0) return 0;
            float disc = b * b - cc;
            if (b > 0 || disc < 0) return -1;
            return -b - (float)Math.Sqrt(disc);
        }

        static float RayBox(Vector2 o, Vector2 d, Bounds b)
        {
            float tmin = 0, tmax = float.MaxValue;
            for (int i = 0; i < 2; i++)
            {
                float oi = i == 0 ? o.x : o.y, di = i == 0 ? d.x : d.y;
                float lo = i == 0 ? b.min.x : b.min.y, hi = i == 0 ? b.max.x : b.max.y;
                if (Math.Abs(di) < 1e-8f) { if (oi < lo || oi > hi) return -1; continue; }
                float t1 = (lo - oi) / di, t2 = (hi - oi) / di;
                tmin = Math.Max(tmin, Math.Min(t1, t2)); tmax = Math.Min(tmax, Math.Max(t1, t2));
                if (tmin > tmax) return -1;
            }
            return tmin;
        }
    }
}
