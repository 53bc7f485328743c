// Stand-in for Unity's 2D physics: plain axis-aligned boxes. Each fixed step Dynamic bodies fall and
// move, overlapping pairs (one with a Rigidbody2D at least) get trigger or collision messages, and a
// Dynamic body is pushed out of a solid collider that has no Dynamic body (floors, walls).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum RigidbodyType2D { Dynamic, Kinematic, Static }

    public class Rigidbody2D : Component
    {
        public RigidbodyType2D bodyType = RigidbodyType2D.Dynamic;
        public float gravityScale = 1, mass = 1;
        public Vector2 velocity;
        public float angularVelocity;
        internal Vector2? _moveTo;
        public void MovePosition(Vector2 p) => _moveTo = p;
        /// <summary>
        /// AddTorque divides the torque by mass, whereas Unity divides it by the body's rotational
        /// inertia.
        /// </summary>
        public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force)
            => velocity += force / mass * (mode == ForceMode2D.Impulse ? 1 : Time.fixedDeltaTime);
        public void AddTorque(float torque, ForceMode2D mode = ForceMode2D.Force)
            => angularVelocity += torque / mass * (mode == ForceMode2D.Impulse ? 1 : Time.fixedDeltaTime) * Mathf.Rad2Deg;
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 offset;
        public Rigidbody2D attachedRigidbody => GetComponentInParent<Rigidbody2D>();
        internal virtual Vector2 Size => Vector2.zero;
        /// <summary>
        /// The box always stays axis-aligned and ignores the transform's rotation, whereas Unity's
        /// BoxCollider2D turns with the object.
        /// </summary>
        internal (Vector2 min, Vector2 max) Box()
        {
            var s = transform.lossyScale;
            var c = transform.TransformPoint(offset);
            var h = new Vector2(Math.Abs(Size.x * s.x), Math.Abs(Size.y * s.y)) / 2;
            return ((Vector2)c - h, (Vector2)c + h);
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;
        internal override Vector2 Size => size;
    }

    public class Collision2D
    {
        public Collider2D collider { get; internal set; }
        public GameObject gameObject => collider.gameObject;
    }

    public static class Physics2D
    {
        public static Vector2 gravity = new Vector2(0, -9.81f);
        internal static readonly List<Collider2D> _colliders = new List<Collider2D>();
        internal static readonly List<Rigidbody2D> _bodies = new List<Rigidbody2D>();
        static HashSet<(Collider2D, Collider2D, bool)> _contacts = new HashSet<(Collider2D, Collider2D, bool)>();

        static bool Live(Component c) => c && c.gameObject.activeInHierarchy && (!(c is Behaviour b) || b.enabled);

        internal static void Simulate()
        {
            float dt = Time.fixedDeltaTime;
            _bodies.RemoveAll(b => !b);
            _colliders.RemoveAll(c => !c);
            foreach (var rb in _bodies.ToArray())
            {
                if (!Live(rb) || rb.bodyType == RigidbodyType2D.Static) continue;
                if (rb._moveTo.HasValue)
                {
                    rb.transform.position = new Vector3(rb._moveTo.Value.x, rb._moveTo.Value.y, rb.transform.position.z);
                    rb._moveTo = null;
                    continue;
                }
                if (rb.bodyType == RigidbodyType2D.Dynamic) rb.velocity += gravity * rb.gravityScale * dt;
                rb.transform.position += (Vector3)(rb.velocity * dt);
                if (rb.angularVelocity != 0) rb.transform.rotation = rb.transform.rotation * Quaternion.Euler(0, 0, rb.angularVelocity * dt);
            }

            var live = _colliders.Where(Live).ToArray();
            var now = new HashSet<(Collider2D, Collider2D, bool)>();
            var calls = new List<(string, Collider2D, Collider2D, bool)>();
            for (int i = 0; i < live.Length; i++)
                for (int j = i + 1; j < live.Length; j++)
                {
                    Collider2D a = live[i], b = live[j];
                    Rigidbody2D ra = a.attachedRigidbody, rbb = b.attachedRigidbody;
                    if (ra == null && rbb == null || ra == rbb) continue;
                    var (amin, amax) = a.Box();
                    var (bmin, bmax) = b.Box();
                    float ox = Math.Min(amax.x, bmax.x) - Math.Max(amin.x, bmin.x), oy = Math.Min(amax.y, bmax.y) - Math.Max(amin.y, bmin.y);
                    if (ox < -1e-3f || oy < -1e-3f) continue;
                    bool trigger = a.isTrigger || b.isTrigger;
                    if (!trigger)
                    {
                        PushOut(ra, rbb, a, b, ox, oy);
                        PushOut(rbb, ra, b, a, ox, oy);
                    }
                    var key = (a, b, trigger);
                    now.Add(key);
                    calls.Add((_contacts.Contains(key) ? "Stay2D" : "Enter2D", a, b, trigger));
                }
            foreach (var k in _contacts)
                if (!now.Contains(k) && Live(k.Item1) && Live(k.Item2)) calls.Add(("Exit2D", k.Item1, k.Item2, k.Item3));
            _contacts = now;
            foreach (var (phase, a, b, trigger) in calls)
            {
                Send(a, b, trigger, phase);
                Send(b, a, trigger, phase);
            }
        }

        /// <summary>
        /// Only a Dynamic body is moved, and only out of a collider whose body is not Dynamic. Two
        /// Dynamic bodies that overlap pass through each other here and just get collision
        /// messages, whereas Unity pushes them apart.
        /// </summary>
        static void PushOut(Rigidbody2D rb, Rigidbody2D other, Collider2D self, Collider2D solid, float ox, float oy)
        {
            if (rb == null || rb.bodyType != RigidbodyType2D.Dynamic || other != null && other.bodyType == RigidbodyType2D.Dynamic || ox <= 0 || oy <= 0) return;
            Vector2 c1 = self.transform.TransformPoint(self.offset), c2 = solid.transform.TransformPoint(solid.offset);
            if (ox < oy)
            {
                float s = c1.x < c2.x ? -1 : 1;
                rb.transform.position += new Vector3(s * ox, 0, 0);
                if (rb.velocity.x * s < 0) rb.velocity.x = 0;
            }
            else
            {
                float s = c1.y < c2.y ? -1 : 1;
                rb.transform.position += new Vector3(0, s * oy, 0);
                if (rb.velocity.y * s < 0) rb.velocity.y = 0;
                // Resting on a floor: Unity's default friction (0.4) slows the sliding.
                if (s > 0) rb.velocity.x = Math.Sign(rb.velocity.x) * Math.Max(0, Math.Abs(rb.velocity.x) - 0.4f * -gravity.y * Time.fixedDeltaTime);
            }
        }

        static void Send(Collider2D self, Collider2D other, bool trigger, string phase)
        {
            if (!self || !other || !self.gameObject.activeInHierarchy) return;
            if (trigger) self.SendMessage("OnTrigger" + phase, other);
            else self.SendMessage("OnCollision" + phase, new Collision2D { collider = other });
        }
    }
}
