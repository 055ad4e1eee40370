// Stand-in for UnityEngine (Unity engine): the physics engine in its plainest form.
// In the fixed step each Rigidbody moves by its velocity (gravity added when useGravity). Colliders are
// axis-aligned boxes around their position and size (rotation is not taken in). When two colliders, one
// with a Rigidbody, start to overlap, OnCollisionEnter (OnTriggerEnter when one is a trigger) is sent to
// both sides. OverlapSphere and Raycast test the same boxes and the layer mask.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Collider : Component
    {
        public bool isTrigger { get; set; }

        public Rigidbody attachedRigidbody => GetComponentInParent<Rigidbody>();

        /// <summary>Half the size of the box, in world units.</summary>
        internal virtual Vector3 Extents => Vector3.zero;

        internal Vector3 Min => transform.position - Extents;
        internal Vector3 Max => transform.position + Extents;

        internal static Vector3 Abs(Vector3 v) => new Vector3(Math.Abs(v.x), Math.Abs(v.y), Math.Abs(v.z));

        internal float MaxScale
        {
            get
            {
                Vector3 s = Abs(transform.lossyScale);
                return Math.Max(s.x, Math.Max(s.y, s.z));
            }
        }
    }

    public class SphereCollider : Collider
    {
        public float radius { get; set; } = 0.5f;

        internal override Vector3 Extents => Vector3.one * (radius * MaxScale);
    }

    public class BoxCollider : Collider
    {
        public Vector3 size { get; set; } = Vector3.one;

        internal override Vector3 Extents => Abs(Vector3.Scale(size, transform.lossyScale)) * 0.5f;
    }

    public class CapsuleCollider : Collider
    {
        public float radius { get; set; } = 0.5f;
        public float height { get; set; } = 2f;

        /// <summary>Upright along Y.</summary>
        internal override Vector3 Extents => new Vector3(radius, Math.Max(radius, height * 0.5f), radius) * MaxScale;
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity { get; set; }
        /// <summary>
        /// Never applied by this stub, so a body's rotation never changes; Unity turns the body by
        /// its angular velocity.
        /// </summary>
        public Vector3 angularVelocity { get; set; }
        public bool useGravity { get; set; } = true;
    }

    public struct ContactPoint
    {
        public Vector3 point { get; internal set; }
        public Collider thisCollider { get; internal set; }
    }

    /// <summary>A collision seen from one side: the other collider and where they touch.</summary>
    public class Collision
    {
        internal Collision(Collider self, Collider other, Vector3 point)
        {
            collider = other;
            contacts = new[] { new ContactPoint { point = point, thisCollider = self } };
        }

        public Collider collider { get; }
        public Rigidbody rigidbody => collider.attachedRigidbody;
        public Transform transform => rigidbody != null ? rigidbody.transform : collider.transform;
        public GameObject gameObject => rigidbody != null ? rigidbody.gameObject : collider.gameObject;
        public ContactPoint[] contacts { get; }
    }

    public struct Ray
    {
        public Ray(Vector3 origin, Vector3 direction)
        {
            this.origin = origin;
            this.direction = direction.normalized;
        }

        public Vector3 origin { get; }
        public Vector3 direction { get; }
    }

    public struct RaycastHit
    {
        public Vector3 point { get; internal set; }
        public float distance { get; internal set; }
        public Collider collider { get; internal set; }
        public Transform transform => collider == null ? null : (collider.attachedRigidbody != null ? collider.attachedRigidbody.transform : collider.transform);
    }

    public static class Physics
    {
        public const int DefaultRaycastLayers = ~(1 << 2);
        public const int AllLayers = ~0;

        public static Vector3 gravity { get; set; } = new Vector3(0f, -9.81f, 0f);

        static readonly HashSet<int> s_IgnoredLayerPairs = new HashSet<int>();
        static HashSet<(Collider, Collider)> s_Touching = new HashSet<(Collider, Collider)>();

        static int LayerPair(int a, int b) => Math.Min(a, b) * 32 + Math.Max(a, b);

        /// <summary>The layer collision matrix of the project settings: pairs of layers that do not touch.</summary>
        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true)
        {
            if (ignore) s_IgnoredLayerPairs.Add(LayerPair(layer1, layer2));
            else s_IgnoredLayerPairs.Remove(LayerPair(layer1, layer2));
        }

        static bool InMask(Collider c, int layerMask) => (layerMask & (1 << c.gameObject.layer)) != 0;

        static List<Collider> LiveColliders()
        {
            var list = new List<Collider>();
            foreach (GameObject go in EngineLoop.LiveSceneObjects())
                if (go.activeInHierarchy)
                    list.AddRange(go.GetComponents<Collider>());
            return list;
        }

        /// <summary>Colliders whose box comes within radius of position.</summary>
        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = AllLayers)
        {
            var hits = new List<Collider>();
            foreach (Collider c in LiveColliders())
            {
                Vector3 min = c.Min, max = c.Max;
                Vector3 closest = new Vector3(Mathf.Clamp(position.x, min.x, max.x), Mathf.Clamp(position.y, min.y, max.y), Mathf.Clamp(position.z, min.z, max.z));
                if (InMask(c, layerMask) && (closest - position).sqrMagnitude <= radius * radius)
                    hits.Add(c);
            }
            return hits.ToArray();
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo) => Raycast(ray, out hitInfo, Mathf.Infinity, DefaultRaycastLayers);

        /// <summary>The nearest box the ray enters within maxDistance.</summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = default(RaycastHit);
            float best = maxDistance;
            bool found = false;
            foreach (Collider c in LiveColliders())
            {
                if (InMask(c, layerMask) && RayBox(ray, c.Min, c.Max, out float distance) && distance <= best)
                {
                    best = distance;
                    found = true;
                    hitInfo = new RaycastHit { point = ray.origin + ray.direction * distance, distance = distance, collider = c };
                }
            }
            return found;
        }

        static bool RayBox(Ray ray, Vector3 min, Vector3 max, out float distance)
        {
            float[] o = { ray.origin.x, ray.origin.y, ray.origin.z }, d = { ray.direction.x, ray.direction.y, ray.direction.z };
            float[] lo = { min.x, min.y, min.z }, hi = { max.x, max.y, max.z };
            // A ray that starts inside a box hits it at distance 0 here, since near starts at 0;
            // Unity does not report colliders that contain the ray's origin.
            float near = 0f, far = float.MaxValue;
            distance = 0f;
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(d[i]) < 1e-9f)
                {
                    if (o[i] < lo[i] || o[i] > hi[i]) return false;
                    continue;
                }
                float t1 = (lo[i] - o[i]) / d[i], t2 = (hi[i] - o[i]) / d[i];
                near = Math.Max(near, Math.Min(t1, t2));
                far = Math.Min(far, Math.Max(t1, t2));
                if (near > far) return false;
            }
            distance = near;
            return true;
        }

        /// <summary>The fixed step: bodies move, then newly touching pairs get their enter messages.</summary>
        internal static void Simulate(float dt)
        {
            foreach (GameObject go in EngineLoop.LiveSceneObjects())
            {
                if (!go.activeInHierarchy) continue;
                foreach (Rigidbody body in go.GetComponents<Rigidbody>())
                {
                    if (body.useGravity) body.velocity += gravity * dt;
                    // Bodies only move by their velocity; nothing pushes overlapping bodies apart
                    // or changes their velocity on contact, unlike Unity's solver.
                    go.transform.position += body.velocity * dt;
                }
            }

            List<Collider> all = LiveColliders();
            var touching = new HashSet<(Collider, Collider)>();
            var entered = new List<(Collider, Collider)>();
            for (int i = 0; i < all.Count; i++)
            {
                for (int j = i + 1; j < all.Count; j++)
                {
                    Collider a = all[i], b = all[j];
                    Rigidbody ra = a.attachedRigidbody, rb = b.attachedRigidbody;
                    if ((ra == null && rb == null) || ReferenceEquals(ra, rb)) continue;
                    if (s_IgnoredLayerPairs.Contains(LayerPair(a.gameObject.layer, b.gameObject.layer))) continue;
                    Vector3 amin = a.Min, amax = a.Max, bmin = b.Min, bmax = b.Max;
                    if (amax.x < bmin.x || bmax.x < amin.x || amax.y < bmin.y || bmax.y < amin.y || amax.z < bmin.z || bmax.z < amin.z) continue;
                    touching.Add((a, b));
                    if (!s_Touching.Contains((a, b))) entered.Add((a, b));
                }
            }
            s_Touching = touching;

            // Only enter messages are sent; this stub sends no OnCollisionStay, OnCollisionExit,
            // OnTriggerStay or OnTriggerExit, which Unity sends.
            foreach ((Collider a, Collider b) in entered)
            {
                if (!a || !b || !a.gameObject.activeInHierarchy || !b.gameObject.activeInHierarchy) continue;
                if (a.isTrigger || b.isTrigger)
                {
                    Send(a, "OnTriggerEnter", b);
                    Send(b, "OnTriggerEnter", a);
                }
                else
                {
                    Vector3 point = (Max(a.Min, b.Min) + Min(a.Max, b.Max)) * 0.5f;
                    Send(a, "OnCollisionEnter", new Collision(a, b, point));
                    Send(b, "OnCollisionEnter", new Collision(b, a, point));
                }
            }
        }

        static Vector3 Min(Vector3 a, Vector3 b) => new Vector3(Math.Min(a.x, b.x), Math.Min(a.y, b.y), Math.Min(a.z, b.z));
        static Vector3 Max(Vector3 a, Vector3 b) => new Vector3(Math.Max(a.x, b.x), Math.Max(a.y, b.y), Math.Max(a.z, b.z));

        /// <summary>To the collider's object and to its Rigidbody's object, as Unity does.</summary>
        static void Send(Collider c, string message, object arg)
        {
            if (!c) return;
            Rigidbody body = c.attachedRigidbody;
            Messages.SendToObject(c.gameObject, message, arg);
            if (body != null && body.gameObject != c.gameObject)
                Messages.SendToObject(body.gameObject, message, arg);
        }

        internal static void ResetAll()
        {
            gravity = new Vector3(0f, -9.81f, 0f);
            s_IgnoredLayerPairs.Clear();
            s_Touching.Clear();
        }
    }
}
