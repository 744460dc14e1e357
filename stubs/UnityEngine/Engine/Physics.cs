// Stand-in for the Unity engine: colliders, CharacterController, Rigidbody, Physics and RaycastHit.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Collider : Component
    {
        [SerializeField] private bool m_Enabled = true;
        [SerializeField] private bool m_IsTrigger;

        public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
        public bool isTrigger { get { return m_IsTrigger; } set { m_IsTrigger = value; } }

        public Rigidbody attachedRigidbody
        {
            get { return GetComponentInParent<Rigidbody>(); }
        }

        /// Where the ray first enters the collider within maxDistance (false: it misses or starts inside).
        internal virtual bool Intersect(Ray ray, float maxDistance, out float distance, out Vector3 normal)
        {
            // A collider type that does not override this is never hit by a ray in this stub,
            // unlike Unity, where raycasts hit every collider shape.
            distance = 0f;
            normal = Vector3.zero;
            return false;
        }

        /// A capsule from a to b of radius r (a sphere when a == b), in world space.
        internal static bool IntersectCapsule(Ray ray, Vector3 a, Vector3 b, float r, float maxDistance, out float distance, out Vector3 normal)
        {
            Vector3 o = ray.origin, d = ray.direction, ab = b - a;
            float abab = Vector3.Dot(ab, ab);
            distance = float.PositiveInfinity;
            normal = Vector3.zero;
            if ((o - ClosestOnSegment(o, a, ab, abab)).sqrMagnitude < r * r)
                return false;
            if (abab > 0f)
            {
                // the side: solve |(o + t d - a) x ab|^2 = r^2 |ab|^2, then keep it between the ends
                Vector3 ao = o - a;
                float abd = Vector3.Dot(ab, d), abao = Vector3.Dot(ab, ao);
                float qa = abab - abd * abd, qb = abab * Vector3.Dot(d, ao) - abao * abd, qc = abab * Vector3.Dot(ao, ao) - abao * abao - r * r * abab;
                float h = qb * qb - qa * qc;
                if (qa > 1e-8f && h >= 0f)
                {
                    float t = (-qb - Mathf.Sqrt(h)) / qa, y = abao + t * abd;
                    if (t >= 0f && y > 0f && y < abab) distance = t;
                }
            }
            foreach (Vector3 c in new[] { a, b })
            {
                Vector3 oc = o - c;
                float hb = Vector3.Dot(d, oc), hc = Vector3.Dot(oc, oc) - r * r, h = hb * hb - hc;
                if (h >= 0f && -hb - Mathf.Sqrt(h) >= 0f) distance = Mathf.Min(distance, -hb - Mathf.Sqrt(h));
            }
            if (float.IsPositiveInfinity(distance) || distance > maxDistance) return false;   // no hit (also with no limit)
            Vector3 p = o + d * distance;
            normal = (p - ClosestOnSegment(p, a, ab, abab)).normalized;
            return true;
        }

        static Vector3 ClosestOnSegment(Vector3 p, Vector3 a, Vector3 ab, float abab)
        {
            return abab > 0f ? a + ab * Mathf.Clamp01(Vector3.Dot(p - a, ab) / abab) : a;
        }

        /// The capsule of a collider whose centre, radius, height and axis (0 x, 1 y, 2 z) are given in its transform's space.
        internal bool IntersectCapsule(Ray ray, Vector3 center, float radius, float height, int axis, float maxDistance, out float distance, out Vector3 normal)
        {
            Vector3 s = transform.lossyScale;
            float[] scale = { Mathf.Abs(s.x), Mathf.Abs(s.y), Mathf.Abs(s.z) };
            float r = radius * Mathf.Max(scale[(axis + 1) % 3], scale[(axis + 2) % 3]);
            float half = Mathf.Max(0f, height * scale[axis] * 0.5f - r);
            Vector3 up = transform.TransformDirection(axis == 0 ? Vector3.right : axis == 1 ? Vector3.up : Vector3.forward);
            Vector3 c = transform.TransformPoint(center);
            return IntersectCapsule(ray, c - up * half, c + up * half, r, maxDistance, out distance, out normal);
        }
    }

    public class BoxCollider : Collider
    {
        [SerializeField] private Vector3 m_Center;
        [SerializeField] private Vector3 m_Size = Vector3.one;

        public Vector3 center { get { return m_Center; } set { m_Center = value; } }
        public Vector3 size { get { return m_Size; } set { m_Size = value; } }

        /// The box in its transform's space (place, rotation, scale): the slabs of its three axes.
        internal override bool Intersect(Ray ray, float maxDistance, out float distance, out Vector3 normal)
        {
            Matrix4x4 toLocal = transform.worldToLocalMatrix;
            Vector3 o = toLocal.MultiplyPoint3x4(ray.origin);
            Vector3 d = toLocal.MultiplyPoint3x4(ray.origin + ray.direction) - o;   // a point t along the ray stays t along d
            Vector3 min = m_Center - m_Size * 0.5f, max = m_Center + m_Size * 0.5f;
            float enter = float.NegativeInfinity, exit = float.PositiveInfinity;
            int face = -1;
            distance = 0f;
            normal = Vector3.zero;
            for (int i = 0; i < 3; i++)
            {
                if (Mathf.Abs(d[i]) < 1e-8f)
                {
                    if (o[i] < min[i] || o[i] > max[i]) return false;
                    continue;
                }
                float t1 = (min[i] - o[i]) / d[i], t2 = (max[i] - o[i]) / d[i];
                if (t1 > t2) { float t = t1; t1 = t2; t2 = t; }
                if (t1 > enter) { enter = t1; face = i; }
                exit = Mathf.Min(exit, t2);
            }
            if (face < 0 || enter > exit || enter < 0f || enter > maxDistance)
                return false;
            distance = enter;
            // the face's normal (against the ray) back in world space: the transposed inverse
            float sign = d[face] > 0f ? -1f : 1f;
            normal = new Vector3(toLocal[face, 0], toLocal[face, 1], toLocal[face, 2]).normalized * sign;
            return true;
        }
    }

    public class CapsuleCollider : Collider
    {
        [SerializeField] private Vector3 m_Center;
        [SerializeField] private float m_Radius = 0.5f;
        [SerializeField] private float m_Height = 2f;
        [SerializeField] private int m_Direction = 1;

        public Vector3 center { get { return m_Center; } set { m_Center = value; } }
        public float radius { get { return m_Radius; } set { m_Radius = value; } }
        public float height { get { return m_Height; } set { m_Height = value; } }
        public int direction { get { return m_Direction; } set { m_Direction = value; } }

        internal override bool Intersect(Ray ray, float maxDistance, out float distance, out Vector3 normal)
        {
            return IntersectCapsule(ray, m_Center, m_Radius, m_Height, m_Direction, maxDistance, out distance, out normal);
        }
    }

    [Flags]
    public enum CollisionFlags { None = 0, Sides = 1, Above = 2, Below = 4 }

    /// <summary>Moves its transform; with no other colliders in this world nothing blocks the motion.</summary>
    public class CharacterController : Collider
    {
        [SerializeField] private Vector3 m_Center;
        [SerializeField] private float m_Radius = 0.5f;
        [SerializeField] private float m_Height = 2f;
        [NonSerialized] private Vector3 m_Velocity;
        [NonSerialized] private CollisionFlags m_Flags;

        public Vector3 center { get { return m_Center; } set { m_Center = value; } }
        public float radius { get { return m_Radius; } set { m_Radius = value; } }
        public float height { get { return m_Height; } set { m_Height = value; } }
        public Vector3 velocity { get { return m_Velocity; } }

        internal override bool Intersect(Ray ray, float maxDistance, out float distance, out Vector3 normal)
        {
            return IntersectCapsule(ray, m_Center, m_Radius, m_Height, 1, maxDistance, out distance, out normal);
        }

        public CollisionFlags Move(Vector3 motion)
        {
            transform.position = transform.position + motion;
            m_Velocity = Time.deltaTime > 0f ? motion / Time.deltaTime : Vector3.zero;
            // The result is always None in this stub, unlike Unity, where Move slides along the
            // colliders it touches and reports Sides, Above or Below contacts.
            m_Flags = CollisionFlags.None;
            return m_Flags;
        }
    }

    public class Rigidbody : Component
    {
        [SerializeField] private bool m_IsKinematic;
        [SerializeField] private bool m_UseGravity = true;
        /// <summary>
        /// Only a setter changes this velocity in this stub; unlike Unity, a non-kinematic body
        /// with useGravity neither falls nor moves, and nothing turns its velocity into motion of
        /// its transform.
        /// </summary>
        [NonSerialized] private Vector3 m_Velocity;

        public bool isKinematic { get { return m_IsKinematic; } set { m_IsKinematic = value; } }
        public bool useGravity { get { return m_UseGravity; } set { m_UseGravity = value; } }
        public Vector3 velocity { get { return m_Velocity; } set { m_Velocity = value; } }
    }

    public struct RaycastHit
    {
        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        public float distance { get; set; }
        public Collider collider { get; set; }

        public Transform transform
        {
            // This stub always gives the collider's own transform, unlike Unity, which gives the
            // transform of the attached Rigidbody when the collider has one.
            get { return collider != null ? collider.transform : null; }
        }
    }

    /// <summary>
    /// Nothing is simulated (no forces, no contacts), but rays are cast by plain geometry against the scene's active,
    /// enabled colliders on the layers of the mask: boxes and capsules in their transform's place, rotation and scale.
    /// As in Unity, a collider the ray starts inside is not hit, and triggers are hit unless queriesHitTriggers is off.
    /// </summary>
    public static class Physics
    {
        public const int DefaultRaycastLayers = -5;

        public static bool queriesHitTriggers = true;

        public static bool Raycast(Ray ray, out RaycastHit hitInfo)
        {
            return Raycast(ray, out hitInfo, float.PositiveInfinity, DefaultRaycastLayers);
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            return Raycast(ray, out hitInfo, maxDistance, DefaultRaycastLayers);
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = default(RaycastHit);
            foreach (RaycastHit h in RaycastAll(ray, maxDistance, layerMask))
                if (hitInfo.collider == null || h.distance < hitInfo.distance)
                    hitInfo = h;
            return hitInfo.collider != null;
        }

        public static RaycastHit[] RaycastAll(Ray ray)
        {
            return RaycastAll(ray, float.PositiveInfinity, DefaultRaycastLayers);
        }

        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance, int layerMask = DefaultRaycastLayers)
        {
            var hits = new List<RaycastHit>();
            foreach (Collider c in Object.FindObjectsOfType<Collider>())
            {
                if (!c.enabled || (layerMask & (1 << c.gameObject.layer)) == 0 || c.isTrigger && !queriesHitTriggers)
                    continue;
                if (c.Intersect(ray, maxDistance, out float distance, out Vector3 normal))
                    hits.Add(new RaycastHit { point = ray.origin + ray.direction * distance, normal = normal, distance = distance, collider = c });
            }
            return hits.ToArray();
        }
    }
}
