// Stand-in for the Unity engine (UnityEngine): 2D physics in the fixed step. Forces, gravity and velocity move the
// bodies; overlapping colliders raise OnCollisionEnter2D / OnTriggerEnter2D once as they begin to touch.
// There is no collision response. Written from the game's calls; not Unity's code.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum RigidbodyType2D { Dynamic, Kinematic, Static }

    public class Rigidbody2D : Component
    {
        public RigidbodyType2D bodyType = RigidbodyType2D.Dynamic;
        public Vector2 velocity;
        public float angularVelocity;
        public float mass = 1;
        public float gravityScale = 1;
        internal Vector2 Force;
        public Vector2 position { get => transform.position; set => transform.position = new Vector3(value.x, value.y, transform.position.z); }
        public void AddForce(Vector2 force) => Force += force;
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Rigidbody2D attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                    if (t.GetComponent<Rigidbody2D>() is Rigidbody2D r) return r;
                return null;
            }
        }
        internal Vector2 Center => transform.position;
        internal Vector2 Scale { get { Vector3 s = transform.lossyScale; return new Vector2(Math.Abs(s.x), Math.Abs(s.y)); } }
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
        internal float WorldRadius => radius * Math.Max(Scale.x, Scale.y);
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;
        /// <summary>
        /// Boxes here stay axis-aligned and ignore the transform's rotation, unlike Unity's
        /// BoxCollider2D, which turns with its object.
        /// </summary>
        internal Vector2 Half => size * Scale / 2;
    }

    public class Collision2D
    {
        public Vector2 relativeVelocity;
    }

    public static class Physics2D
    {
        public static Vector2 gravity = new Vector2(0, -9.81f);
        static HashSet<(int, int)> Touching = new HashSet<(int, int)>();

        internal static void Reset()
        {
            gravity = new Vector2(0, -9.81f);
            Touching.Clear();
        }

        static bool Live(Component c) => !c.Destroyed && c.gameObject.activeInHierarchy;

        internal static void Step(float dt)
        {
            foreach (Rigidbody2D rb in Host.AllComponents.OfType<Rigidbody2D>().Where(Live).ToList())
            {
                if (rb.bodyType == RigidbodyType2D.Dynamic)
                    rb.velocity += (rb.Force / rb.mass + gravity * rb.gravityScale) * dt;
                rb.Force = Vector2.zero;
                if (rb.bodyType != RigidbodyType2D.Static)
                {
                    rb.transform.position += (Vector3)(rb.velocity * dt);
                    rb.transform.eulerAngles += new Vector3(0, 0, rb.angularVelocity * dt);
                }
            }
            var colliders = Host.AllComponents.OfType<Collider2D>().Where(c => Live(c) && c.enabled).ToList();
            var now = new HashSet<(int, int)>();
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider2D a = colliders[i], b = colliders[j];
                    Rigidbody2D ra = a.attachedRigidbody, rb = b.attachedRigidbody;
                    if ((ra == null && rb == null) || (ra != null && ra == rb) || !Overlap(a, b)) continue;
                    bool trigger = a.isTrigger || b.isTrigger;
                    if (!trigger && !IsDynamic(ra) && !IsDynamic(rb)) continue;
                    var key = (a.Id, b.Id);
                    now.Add(key);
                    if (Touching.Contains(key)) continue;
                    if (trigger)
                    {
                        Tell(a, "OnTriggerEnter2D", b);
                        Tell(b, "OnTriggerEnter2D", a);
                    }
                    else
                    {
                        Vector2 va = ra == null ? Vector2.zero : ra.velocity, vb = rb == null ? Vector2.zero : rb.velocity;
                        Tell(a, "OnCollisionEnter2D", new Collision2D { relativeVelocity = vb - va });
                        Tell(b, "OnCollisionEnter2D", new Collision2D { relativeVelocity = va - vb });
                    }
                }
            Touching = now;
        }

        static bool IsDynamic(Rigidbody2D r) => r != null && r.bodyType == RigidbodyType2D.Dynamic;

        static void Tell(Collider2D c, string message, object arg)
        {
            // Disabled behaviours are skipped here. Unity still sends collision and trigger
            // messages to disabled MonoBehaviours.
            foreach (MonoBehaviour b in c.gameObject.Components.OfType<MonoBehaviour>().ToList())
                if (!b.Destroyed && b.enabled) Host.Send(b, message, arg);
        }

        static bool Overlap(Collider2D a, Collider2D b)
        {
            if (a is CircleCollider2D ca && b is CircleCollider2D cb)
                return (ca.Center - cb.Center).magnitude <= ca.WorldRadius + cb.WorldRadius;
            if (a is BoxCollider2D ba && b is BoxCollider2D bb)
            {
                Vector2 d = ba.Center - bb.Center, h = ba.Half + bb.Half;
                return Math.Abs(d.x) <= h.x && Math.Abs(d.y) <= h.y;
            }
            CircleCollider2D c = a as CircleCollider2D ?? b as CircleCollider2D;
            BoxCollider2D box = a as BoxCollider2D ?? b as BoxCollider2D;
            if (c == null || box == null) return false;
            Vector2 bc = box.Center, half = box.Half, p = c.Center;
            var closest = new Vector2(Mathf.Clamp(p.x, bc.x - half.x, bc.x + half.x), Mathf.Clamp(p.y, bc.y - half.y, bc.y + half.y));
            return (closest - p).magnitude <= c.WorldRadius;
        }
    }
}
