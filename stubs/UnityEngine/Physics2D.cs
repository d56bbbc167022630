// Stand-in for the Unity engine: plain 2D physics (bodies, box/circle colliders, contacts and messages).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum RigidbodyType2D
    {
        Dynamic = 0,
        Kinematic = 1,
        Static = 2,
    }

    public enum ForceMode2D
    {
        Force = 0,
        Impulse = 1,
    }

    public enum CollisionDetectionMode2D
    {
        Discrete = 0,
        Continuous = 1,
    }

    /// <summary>
    /// A body moved by the physics step through its transform's world position.
    /// AddForce follows Unity for a body of mass 1: Force adds force * fixedDeltaTime to the velocity
    /// (a sheet speed of 500 launches at 10 units/s), Impulse adds force.
    /// </summary>
    public sealed class Rigidbody2D : Component
    {
        private RigidbodyType2D _bodyType = RigidbodyType2D.Dynamic;
        private Vector2 _velocity;

        public float gravityScale = 1f;
        /// <summary>
        /// Stored but never read: every dynamic body is sub-stepped the same way whichever mode is
        /// set. Unity uses this setting to choose discrete or continuous detection.
        /// </summary>
        public CollisionDetectionMode2D collisionDetectionMode;

        public Vector2 velocity
        {
            get { return _velocity; }
            set { _velocity = _bodyType == RigidbodyType2D.Static ? Vector2.zero : value; }
        }

        public RigidbodyType2D bodyType
        {
            get { return _bodyType; }
            set
            {
                _bodyType = value;
                if (value == RigidbodyType2D.Static)
                {
                    _velocity = Vector2.zero;
                }
            }
        }

        public void AddForce(Vector2 force)
        {
            AddForce(force, ForceMode2D.Force);
        }

        public void AddForce(Vector2 force, ForceMode2D mode)
        {
            if (_bodyType != RigidbodyType2D.Dynamic)
            {
                return;
            }
            // There is no mass, so the change is as for mass 1, where Unity divides by the body's
            // mass. A Force also changes velocity at once rather than during the next physics
            // step, so velocity read right after the call differs from Unity's.
            _velocity += mode == ForceMode2D.Impulse ? force : force * Time.fixedDeltaTime;
        }

        internal bool Simulating
        {
            get { return !destroyed && go != null && go.activeInHierarchy; }
        }

        internal override void OnAttached()
        {
            Physics2D.Bodies.Add(this);
        }

        internal override void OnDetached()
        {
            Physics2D.Bodies.Remove(this);
        }
    }

    /// <summary>
    /// Base of the colliders. Shapes are axis aligned in world space (rotation is ignored), sized by
    /// the transform's lossyScale.
    /// </summary>
    public abstract class Collider2D : Behaviour
    {
        public bool isTrigger;

        public Rigidbody2D attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parentField)
                {
                    Rigidbody2D body = t.go.GetComponent<Rigidbody2D>();
                    if (body != null)
                    {
                        return body;
                    }
                }
                return null;
            }
        }

        internal bool Live
        {
            get { return enabledField && !destroyed && go != null && go.activeInHierarchy; }
        }

        /// <summary>
        /// Every caller passes Vector2.zero, so each shape is centred on its transform. Unity's
        /// Collider2D has an offset property that shifts the shape, and that property does not
        /// exist here.
        /// </summary>
        internal Vector2 Center(Vector2 localCenter)
        {
            return transform.TransformPoint(localCenter);
        }

        internal Vector2 AbsScale()
        {
            Vector3 s = transform.lossyScale;
            return new Vector2(Mathf.Abs(s.x), Mathf.Abs(s.y));
        }

        internal abstract Physics2D.Shape WorldShape();

        internal override void OnAttached()
        {
            Physics2D.Colliders.Add(this);
        }

        internal override void OnDetached()
        {
            Physics2D.Colliders.Remove(this);
        }
    }

    public sealed class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;

        internal override Physics2D.Shape WorldShape()
        {
            Vector2 scale = AbsScale();
            return Physics2D.Shape.Box(Center(Vector2.zero), new Vector2(size.x * scale.x / 2, size.y * scale.y / 2));
        }
    }

    public sealed class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;

        internal override Physics2D.Shape WorldShape()
        {
            Vector2 scale = AbsScale();
            return Physics2D.Shape.Circle(Center(Vector2.zero), radius * Mathf.Max(scale.x, scale.y));
        }
    }

    /// <summary>
    /// Sent to each side: collider / gameObject are the OTHER side.
    /// </summary>
    public class Collision2D
    {
        /// <summary>
        /// Only the other collider is carried. Unity's Collision2D also reports contact points,
        /// relative velocity, both rigidbodies and the receiving side's own collider.
        /// </summary>
        public Collider2D collider { get; internal set; }
        public GameObject gameObject
        {
            get { return collider == null ? null : collider.gameObject; }
        }
    }

    /// <summary>
    /// Each fixed step: every simulated Dynamic body gets gravity * gravityScale, then moves by its
    /// velocity in sub-steps of at most about its smallest collider extent; after each sub-step its
    /// colliders are tested against the colliders that are not on a Dynamic body. A solid contact
    /// (no trigger on either side) against a collider without a body or with a Static body pushes
    /// the body out and reflects the velocity on the contact normal (full bounce, no friction);
    /// against a Kinematic body's collider only triggers count. Kinematic bodies move by their
    /// velocity and their colliders are tested against colliders without a body (or Static), for
    /// triggers only. Pairs are tracked: OnCollisionEnter2D / OnTriggerEnter2D when a pair starts,
    /// Stay while it lasts, Exit when it ends, sent to both sides after the step. Only live
    /// colliders (active object, enabled) count. IgnoreLayerCollision is respected (triggers too).
    /// </summary>
    public static class Physics2D
    {
        internal static readonly List<Rigidbody2D> Bodies = new List<Rigidbody2D>();
        internal static readonly List<Collider2D> Colliders = new List<Collider2D>();
        private static readonly bool[,] Ignored = new bool[32, 32];
        private static Dictionary<PairKey, Contact> _contacts = new Dictionary<PairKey, Contact>();

        public static Vector2 gravity = new Vector2(0, -9.81f);

        internal struct Shape
        {
            public bool circle;
            public Vector2 center;
            public Vector2 half;
            public float radius;

            public static Shape Box(Vector2 center, Vector2 half)
            {
                return new Shape { circle = false, center = center, half = half };
            }

            public static Shape Circle(Vector2 center, float radius)
            {
                return new Shape { circle = true, center = center, radius = radius, half = new Vector2(radius, radius) };
            }

            public float MinExtent
            {
                get { return circle ? radius : Mathf.Min(half.x, half.y); }
            }
        }

        private struct PairKey : IEquatable<PairKey>
        {
            public Collider2D a;
            public Collider2D b;

            public bool Equals(PairKey other)
            {
                return ReferenceEquals(a, other.a) && ReferenceEquals(b, other.b);
            }

            public override bool Equals(object obj)
            {
                return obj is PairKey k && Equals(k);
            }

            public override int GetHashCode()
            {
                return a.GetInstanceID() * 397 ^ b.GetInstanceID();
            }
        }

        private sealed class Contact
        {
            public bool trigger;
        }

        public static void IgnoreLayerCollision(int layer1, int layer2)
        {
            IgnoreLayerCollision(layer1, layer2, true);
        }

        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore)
        {
            Ignored[layer1, layer2] = ignore;
            Ignored[layer2, layer1] = ignore;
        }

        internal static void Reset()
        {
            _contacts.Clear();
            Bodies.Clear();
            Colliders.Clear();
        }

        private struct Entry
        {
            public Collider2D collider;
            public Shape shape;
        }

        internal static void Step(float dt)
        {
            Dictionary<PairKey, Contact> current = new Dictionary<PairKey, Contact>();
            List<Entry> statics = new List<Entry>();
            List<Entry> kinematics = new List<Entry>();
            Dictionary<Rigidbody2D, List<Collider2D>> bodyColliders = new Dictionary<Rigidbody2D, List<Collider2D>>();
            foreach (Collider2D c in Colliders.ToArray())
            {
                if (!c.Live)
                {
                    continue;
                }
                Rigidbody2D body = c.attachedRigidbody;
                if (body != null && !body.Simulating)
                {
                    continue;
                }
                if (body == null || body.bodyType == RigidbodyType2D.Static)
                {
                    statics.Add(new Entry { collider = c, shape = c.WorldShape() });
                    continue;
                }
                List<Collider2D> list;
                if (!bodyColliders.TryGetValue(body, out list))
                {
                    list = new List<Collider2D>();
                    bodyColliders[body] = list;
                }
                list.Add(c);
            }
            foreach (Rigidbody2D body in Bodies.ToArray())
            {
                if (body.Simulating && body.bodyType == RigidbodyType2D.Kinematic)
                {
                    MoveKinematic(body, dt, bodyColliders, statics, current);
                }
            }
            foreach (KeyValuePair<Rigidbody2D, List<Collider2D>> pair in bodyColliders)
            {
                if (pair.Key.bodyType == RigidbodyType2D.Kinematic)
                {
                    foreach (Collider2D c in pair.Value)
                    {
                        kinematics.Add(new Entry { collider = c, shape = c.WorldShape() });
                    }
                }
            }
            foreach (Rigidbody2D body in Bodies.ToArray())
            {
                if (body.Simulating && body.bodyType == RigidbodyType2D.Dynamic)
                {
                    // Dynamic bodies are tested only against the static and kinematic lists. Two
                    // dynamic bodies therefore pass through each other with no collision or
                    // trigger message, whereas Unity makes them collide and reports triggers
                    // between them.
                    MoveDynamic(body, dt, bodyColliders, statics, kinematics, current);
                }
            }
            Dispatch(current);
        }

        private static void MoveKinematic(Rigidbody2D body, float dt, Dictionary<Rigidbody2D, List<Collider2D>> bodyColliders,
            List<Entry> statics, Dictionary<PairKey, Contact> current)
        {
            if (body.velocity != Vector2.zero)
            {
                body.transform.position += (Vector3)(body.velocity * dt);
            }
            List<Collider2D> mine;
            if (!bodyColliders.TryGetValue(body, out mine))
            {
                return;
            }
            foreach (Collider2D c in mine)
            {
                Shape shape = c.WorldShape();
                foreach (Entry other in statics)
                {
                    if (!c.isTrigger && !other.collider.isTrigger)
                    {
                        continue;
                    }
                    if (Ignored[c.go.layer, other.collider.go.layer])
                    {
                        continue;
                    }
                    Vector2 normal;
                    float depth;
                    if (Overlap(shape, other.shape, out normal, out depth))
                    {
                        Record(current, c, other.collider, true);
                    }
                }
            }
        }

        private static void MoveDynamic(Rigidbody2D body, float dt, Dictionary<Rigidbody2D, List<Collider2D>> bodyColliders,
            List<Entry> statics, List<Entry> kinematics, Dictionary<PairKey, Contact> current)
        {
            Vector2 v = body.velocity + gravity * body.gravityScale * dt;
            List<Collider2D> mine;
            bodyColliders.TryGetValue(body, out mine);
            Transform t = body.transform;
            Vector3 start = t.position;
            if (mine == null || mine.Count == 0)
            {
                body.velocity = v;
                t.position = start + (Vector3)(v * dt);
                return;
            }
            Shape[] shapes = new Shape[mine.Count];
            float extent = float.MaxValue;
            for (int i = 0; i < mine.Count; i++)
            {
                shapes[i] = mine[i].WorldShape();
                extent = Mathf.Min(extent, shapes[i].MinExtent);
            }
            extent = Mathf.Max(extent, 1e-3f);
            int steps = Mathf.Clamp(Mathf.CeilToInt(v.magnitude * dt / extent), 1, 1000);
            float sub = dt / steps;
            Vector2 moved = Vector2.zero;
            for (int s = 0; s < steps; s++)
            {
                Vector2 delta = v * sub;
                moved += delta;
                for (int i = 0; i < shapes.Length; i++)
                {
                    shapes[i].center += delta;
                }
                for (int i = 0; i < shapes.Length; i++)
                {
                    Collider2D c = mine[i];
                    foreach (Entry other in statics)
                    {
                        Vector2 push = Touch(c, ref shapes[i], other, body, ref v, current, true);
                        if (push != Vector2.zero)
                        {
                            moved += push;
                            for (int j = 0; j < shapes.Length; j++)
                            {
                                if (j != i)
                                {
                                    shapes[j].center += push;
                                }
                            }
                        }
                    }
                    foreach (Entry other in kinematics)
                    {
                        // With solidAllowed false, a solid kinematic collider neither stops the
                        // dynamic body nor records a contact. In Unity a kinematic body blocks
                        // dynamic ones and both get collision messages.
                        Touch(c, ref shapes[i], other, body, ref v, current, false);
                    }
                }
            }
            body.velocity = v;
            t.position = start + (Vector3)moved;
        }

        /// <summary>
        /// Tests one collider of a dynamic body against another; returns the push applied.
        /// </summary>
        private static Vector2 Touch(Collider2D c, ref Shape shape, Entry other, Rigidbody2D body, ref Vector2 v,
            Dictionary<PairKey, Contact> current, bool solidAllowed)
        {
            if (Ignored[c.go.layer, other.collider.go.layer])
            {
                return Vector2.zero;
            }
            Vector2 normal;
            float depth;
            if (!Overlap(shape, other.shape, out normal, out depth))
            {
                return Vector2.zero;
            }
            bool trigger = c.isTrigger || other.collider.isTrigger;
            if (!trigger && !solidAllowed)
            {
                return Vector2.zero;
            }
            Record(current, c, other.collider, trigger);
            if (trigger)
            {
                return Vector2.zero;
            }
            Vector2 push = normal * depth;
            shape.center += push;
            float along = Vector2.Dot(v, normal);
            if (along < 0)
            {
                // Reflecting the inward part of the velocity gives a full, frictionless bounce: a
                // body moving at -5 units/s into a floor leaves at +5. Unity's default 2D material
                // has no bounce and some friction, so a body there comes to rest instead.
                v -= 2f * along * normal;
            }
            return push;
        }

        private static void Record(Dictionary<PairKey, Contact> current, Collider2D a, Collider2D b, bool trigger)
        {
            PairKey key = new PairKey { a = a, b = b };
            if (!current.ContainsKey(key))
            {
                current[key] = new Contact { trigger = trigger };
            }
        }

        /// <summary>
        /// Overlap of a and b; normal points from b towards a, depth is how far a must move out.
        /// </summary>
        private static bool Overlap(Shape a, Shape b, out Vector2 normal, out float depth)
        {
            normal = Vector2.zero;
            depth = 0;
            if (Mathf.Abs(a.center.x - b.center.x) >= a.half.x + b.half.x || Mathf.Abs(a.center.y - b.center.y) >= a.half.y + b.half.y)
            {
                return false;
            }
            if (a.circle && b.circle)
            {
                Vector2 d = a.center - b.center;
                float dist = d.magnitude;
                if (dist >= a.radius + b.radius)
                {
                    return false;
                }
                normal = dist > 1e-6f ? d / dist : Vector2.up;
                depth = a.radius + b.radius - dist;
                return true;
            }
            if (a.circle)
            {
                return CircleBox(a, b, out normal, out depth);
            }
            if (b.circle)
            {
                bool hit = CircleBox(b, a, out normal, out depth);
                normal = -normal;
                return hit;
            }
            Vector2 delta = a.center - b.center;
            float ox = a.half.x + b.half.x - Mathf.Abs(delta.x);
            float oy = a.half.y + b.half.y - Mathf.Abs(delta.y);
            if (ox < oy)
            {
                normal = new Vector2(delta.x >= 0 ? 1 : -1, 0);
                depth = ox;
            }
            else
            {
                normal = new Vector2(0, delta.y >= 0 ? 1 : -1);
                depth = oy;
            }
            return true;
        }

        private static bool CircleBox(Shape circle, Shape box, out Vector2 normal, out float depth)
        {
            Vector2 min = box.center - box.half;
            Vector2 max = box.center + box.half;
            Vector2 c = circle.center;
            Vector2 closest = new Vector2(Mathf.Clamp(c.x, min.x, max.x), Mathf.Clamp(c.y, min.y, max.y));
            if (closest.x == c.x && closest.y == c.y)
            {
                // Centre inside the box: leave by the nearest side.
                float left = c.x - min.x;
                float right = max.x - c.x;
                float bottom = c.y - min.y;
                float top = max.y - c.y;
                float least = Mathf.Min(Mathf.Min(left, right), Mathf.Min(bottom, top));
                if (least == left)
                {
                    normal = Vector2.left;
                }
                else if (least == right)
                {
                    normal = Vector2.right;
                }
                else if (least == bottom)
                {
                    normal = Vector2.down;
                }
                else
                {
                    normal = Vector2.up;
                }
                depth = least + circle.radius;
                return true;
            }
            Vector2 d = c - closest;
            float dist = d.magnitude;
            if (dist >= circle.radius)
            {
                normal = Vector2.zero;
                depth = 0;
                return false;
            }
            normal = d / dist;
            depth = circle.radius - dist;
            return true;
        }

        private static void Dispatch(Dictionary<PairKey, Contact> current)
        {
            Dictionary<PairKey, Contact> previous = _contacts;
            _contacts = current;
            foreach (KeyValuePair<PairKey, Contact> pair in current)
            {
                bool existed = previous.ContainsKey(pair.Key);
                Notify(pair.Key, pair.Value, existed ? Phase.Stay : Phase.Enter);
            }
            foreach (KeyValuePair<PairKey, Contact> pair in previous)
            {
                if (!current.ContainsKey(pair.Key))
                {
                    Notify(pair.Key, pair.Value, Phase.Exit);
                }
            }
        }

        private enum Phase
        {
            Enter,
            Stay,
            Exit,
        }

        private static void Notify(PairKey key, Contact contact, Phase phase)
        {
            Collider2D a = key.a;
            Collider2D b = key.b;
            if (a.destroyed && b.destroyed)
            {
                return;
            }
            if (contact.trigger)
            {
                MessageKind kind = phase == Phase.Enter ? MessageKind.OnTriggerEnter2D : phase == Phase.Stay ? MessageKind.OnTriggerStay2D : MessageKind.OnTriggerExit2D;
                SendBoth(a, kind, b);
                SendBoth(b, kind, a);
            }
            else
            {
                MessageKind kind = phase == Phase.Enter ? MessageKind.OnCollisionEnter2D : phase == Phase.Stay ? MessageKind.OnCollisionStay2D : MessageKind.OnCollisionExit2D;
                SendBoth(a, kind, MakeCollision(b));
                SendBoth(b, kind, MakeCollision(a));
            }
        }

        private static Collision2D MakeCollision(Collider2D other)
        {
            return new Collision2D { collider = other };
        }

        private static void SendBoth(Collider2D target, MessageKind kind, object arg)
        {
            if (target.destroyed || target.go == null)
            {
                return;
            }
            GameObject go = target.go;
            EngineLoop.SendToObject(go, kind, arg);
            Rigidbody2D body = target.attachedRigidbody;
            if (body != null && body.go != go)
            {
                EngineLoop.SendToObject(body.go, kind, arg);
            }
        }
    }
}
