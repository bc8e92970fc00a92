// Part of the engine stand-in for Unity: stands in for the physics engine. Ray, RaycastHit, Rigidbody and Physics:
// Raycast and SphereCast test the ray against the bounds of every enabled collider on an active object whose layer
// is in the mask; each frame, after FixedUpdate, two colliders that come to overlap (one of them a trigger, one with
// a Rigidbody on its object or above, not the same body) get OnTriggerEnter, and OnTriggerExit when they part.
// There is no simulation of forces: bodies move only where the game puts them.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public struct Ray
    {
        Vector3 m_Origin, m_Direction;
        public Ray(Vector3 origin, Vector3 direction) { m_Origin = origin; m_Direction = direction.normalized; }
        public Vector3 origin { get { return m_Origin; } set { m_Origin = value; } }
        public Vector3 direction { get { return m_Direction; } set { m_Direction = value.normalized; } }
        public Vector3 GetPoint(float distance) { return m_Origin + m_Direction * distance; }
        public override string ToString() { return "Origin: " + m_Origin + ", Dir: " + m_Direction; }
    }

    public struct RaycastHit
    {
        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        public float distance { get; set; }
        public Collider collider { get; internal set; }
        public Transform transform { get { return collider != null ? collider.transform : null; } }
    }

    /// <summary>A body the physics engine knows: its colliders (on its object and below) take part in trigger events.</summary>
    public class Rigidbody : Component
    {
        internal static readonly List<Rigidbody> s_All = new List<Rigidbody>();
        [SerializeField] bool m_IsKinematic;
        [SerializeField] bool m_UseGravity = true;
        public Rigidbody() { lock (s_All) s_All.Add(this); }
        public bool isKinematic { get { return m_IsKinematic; } set { m_IsKinematic = value; } }
        public bool useGravity { get { return m_UseGravity; } set { m_UseGravity = value; } }
    }

    public static class Physics
    {
        public const int IgnoreRaycastLayer = 1 << 2;
        public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            return SphereCast(ray, 0f, out hitInfo, maxDistance, layerMask);
        }

        /// <summary>A sphere of the radius swept along the ray: the nearest collider it touches (its bounds grown by
        /// the radius), the point on that collider and the distance the sphere travelled.</summary>
        public static bool SphereCast(Ray ray, float radius, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            hitInfo = new RaycastHit();
            bool found = false;
            foreach (Collider c in Object.FindObjectsOfType<Collider>())
            {
                if (!c.enabled || (layerMask & (1 << c.gameObject.layer)) == 0) continue;
                Bounds b = c.bounds;
                b.extents += new Vector3(radius, radius, radius);
                float d;
                Vector3 normal;
                if (!Intersect(b, ray, out d, out normal) || d > maxDistance || (found && d >= hitInfo.distance)) continue;
                hitInfo = new RaycastHit { point = ray.GetPoint(d) - normal * radius, normal = normal, distance = d, collider = c };
                found = true;
            }
            return found;
        }

        // Slab test of a ray against a box: the distance to where it enters (0 from inside) and the face's normal.
        static bool Intersect(Bounds b, Ray ray, out float distance, out Vector3 normal)
        {
            distance = 0f;
            normal = -ray.direction;
            float near = 0f, far = float.PositiveInfinity;
            Vector3 o = ray.origin, dir = ray.direction, mn = b.min, mx = b.max;
            for (int i = 0; i < 3; i++)
            {
                if (Mathf.Abs(dir[i]) < 1e-8f)
                {
                    if (o[i] < mn[i] || o[i] > mx[i]) return false;
                    continue;
                }
                float t1 = (mn[i] - o[i]) / dir[i], t2 = (mx[i] - o[i]) / dir[i];
                if (t1 > t2) { float t = t1; t1 = t2; t2 = t; }
                if (t1 > near)
                {
                    near = t1;
                    normal = Vector3.zero;
                    normal[i] = dir[i] > 0f ? -1f : 1f;
                }
                if (t2 < far) far = t2;
                if (near > far) return false;
            }
            distance = near;
            return true;
        }

        // ---------------- trigger events (EngineHost.Frame calls Step after FixedUpdate) ----------------
        static readonly Dictionary<(Collider, Collider), bool> s_Touching = new Dictionary<(Collider, Collider), bool>();

        static bool Live(Collider c)
        {
            return c != null && c.enabled && c.gameObject.activeInHierarchy;
        }

        internal static void Step()
        {
            List<Rigidbody> bodies = new List<Rigidbody>();
            lock (Rigidbody.s_All)
            {
                Rigidbody.s_All.RemoveAll(r => r.m_Destroyed);
                foreach (Rigidbody r in Rigidbody.s_All)
                    if (r.gameObject.InScene && r.gameObject.activeInHierarchy) bodies.Add(r);
            }
            if (bodies.Count == 0 && s_Touching.Count == 0) return;

            Collider[] all = Object.FindObjectsOfType<Collider>();
            HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>();
            foreach (Collider a in all)
            {
                Rigidbody ra = a.attachedRigidbody;
                if (ra == null || !a.enabled) continue;
                Bounds ba = a.bounds;
                foreach (Collider b in all)
                {
                    if (ReferenceEquals(a, b) || !b.enabled || ReferenceEquals(b.attachedRigidbody, ra) || !(a.isTrigger || b.isTrigger)) continue;
                    if (!Overlap(ba, b.bounds)) continue;
                    now.Add(a.GetInstanceID() < b.GetInstanceID() ? (a, b) : (b, a));
                }
            }
            // a pair that ends because a collider is gone or switched off gets no exit, as in Unity
            foreach ((Collider, Collider) p in new List<(Collider, Collider)>(s_Touching.Keys))
            {
                if (now.Contains(p)) continue;
                s_Touching.Remove(p);
                if (Live(p.Item1) && Live(p.Item2)) Send("OnTriggerExit", p.Item1, p.Item2);
            }
            foreach ((Collider, Collider) p in now)
            {
                if (s_Touching.ContainsKey(p)) continue;
                s_Touching[p] = true;
                Send("OnTriggerEnter", p.Item1, p.Item2);
            }
        }

        static bool Overlap(Bounds a, Bounds b)
        {
            Vector3 amin = a.min, amax = a.max, bmin = b.min, bmax = b.max;
            return amin.x <= bmax.x && amax.x >= bmin.x && amin.y <= bmax.y && amax.y >= bmin.y && amin.z <= bmax.z && amax.z >= bmin.z;
        }

        // Each side hears of the other: on the collider's object, and on its body's object when that is another.
        static void Send(string message, Collider a, Collider b)
        {
            SendTo(message, a, b);
            if (Live(a) && Live(b)) SendTo(message, b, a);
        }
        static void SendTo(string message, Collider self, Collider other)
        {
            Messages.Deliver(self.gameObject, message, other);
            Rigidbody r = self.attachedRigidbody;
            if (r != null && r.gameObject != self.gameObject) Messages.Deliver(r.gameObject, message, other);
        }

        internal static void Reset()
        {
            s_Touching.Clear();
            lock (Rigidbody.s_All) Rigidbody.s_All.Clear();
        }
    }
}
