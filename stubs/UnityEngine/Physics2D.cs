// Stand-in for UnityEngine (Unity engine): 2D physics, as far as the game uses it: box colliders as
// triggers and the kinematic Rigidbody2D that lets them report. Nothing moves by physics; after
// FixedUpdate the player loop compares the world boxes of the enabled colliders and sends
// OnTriggerEnter2D / OnTriggerExit2D(Collider2D other) to both objects when a pair starts or stops
// overlapping (one of the two a trigger, one with a Rigidbody2D on its object or a parent).
using System.Collections.Generic;

namespace UnityEngine
{
    public enum CollisionDetectionMode2D
    {
        Discrete = 0,
    }

    public enum RigidbodyConstraints2D
    {
        None = 0,
    }

    public class Rigidbody2D : Component
    {
        public bool isKinematic { get; set; }
        public CollisionDetectionMode2D collisionDetectionMode { get; set; }
        public RigidbodyConstraints2D constraints { get; set; }
    }

    public abstract class Collider2D : Behaviour
    {
        public bool isTrigger { get; set; }
        public Vector2 offset { get; set; }

        internal abstract Vector2 Size { get; }

        internal bool Overlaps(Collider2D other)
        {
            Vector3 a = transform.position + (Vector3)Vector2.Scale(offset, transform.lossyScale);
            Vector3 b = other.transform.position + (Vector3)Vector2.Scale(other.offset, other.transform.lossyScale);
            Vector2 half = (HalfSize() + other.HalfSize());
            return Mathf.Abs(a.x - b.x) < half.x && Mathf.Abs(a.y - b.y) < half.y;
        }

        Vector2 HalfSize()
        {
            Vector3 s = transform.lossyScale;
            return new Vector2(Mathf.Abs(Size.x * s.x), Mathf.Abs(Size.y * s.y)) * 0.5f;
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = new Vector2(1f, 1f);

        internal override Vector2 Size => size;
    }

    internal static class Physics2DTriggers
    {
        static HashSet<(Collider2D, Collider2D)> s_Touching = new HashSet<(Collider2D, Collider2D)>();

        internal static void Reset() => s_Touching.Clear();

        internal static void Step()
        {
            var colliders = new List<Collider2D>();
            foreach (GameObject go in EngineLoop.LiveSceneObjects())
                if (go.activeInHierarchy)
                    foreach (Component c in go.m_Components)
                        if (c is Collider2D col && !col.m_Destroyed && col.enabled)
                            colliders.Add(col);

            var touching = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider2D a = colliders[i], b = colliders[j];
                    if (a.gameObject != b.gameObject && (a.isTrigger || b.isTrigger)
                        && (a.GetComponentInParent<Rigidbody2D>() != null || b.GetComponentInParent<Rigidbody2D>() != null)
                        && a.Overlaps(b))
                        touching.Add((a, b));
                }

            foreach (var pair in touching)
                if (!s_Touching.Contains(pair))
                    Send("OnTriggerEnter2D", pair);
            foreach (var pair in s_Touching)
                if (!touching.Contains(pair))
                    Send("OnTriggerExit2D", pair);
            s_Touching = touching;
        }

        static void Send(string message, (Collider2D a, Collider2D b) pair)
        {
            if (pair.a != null && pair.b != null)
            {
                Messages.SendToObject(pair.a.gameObject, message, pair.b);
                Messages.SendToObject(pair.b.gameObject, message, pair.a);
            }
        }
    }
}
