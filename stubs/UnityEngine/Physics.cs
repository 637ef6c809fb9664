// Stand-in for the Unity engine (not the real engine): Physics (raycasts, overlap tests, trigger messages), Ray, RaycastHit, LayerMask.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Physics
    {
        public const int AllLayers = -1;
        public const int DefaultRaycastLayers = -5;   // all but "Ignore Raycast"

        // enabled colliders on active objects
        internal static List<Collider> Live()
        {
            var list = new List<Collider>();
            foreach (Collider c in Object.FindObjectsOfType(typeof(Collider)))
                if (c.enabled) list.Add(c);
            return list;
        }

        static bool InMask(Collider c, int mask) { return (mask & (1 << c.gameObject.layer)) != 0; }

        // nearest hit; triggers count (Unity 4); a ray that starts inside a collider does not hit it
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            hitInfo = new RaycastHit();
            Vector3 dir = direction.normalized;
            bool found = false;
            foreach (Collider c in Live())
            {
                if (!InMask(c, layerMask)) continue;
                Shape s = c.GetShape();
                float t;
                if (!s.Ray(origin, dir, out t) || t > maxDistance || (found && t >= hitInfo.distance)) continue;
                found = true;
                Vector3 p = origin + dir * t;
                hitInfo = new RaycastHit { point = p, distance = t, collider = c };
            }
            return found;
        }
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            return Raycast(ray.origin, ray.direction, out hitInfo, maxDistance, layerMask);
        }

        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = AllLayers)
        {
            var sphere = new Shape { a = position, b = position, r = radius };
            var result = new List<Collider>();
            foreach (Collider c in Live())
                if (InMask(c, layerMask) && Shape.Separation(sphere, c.GetShape()) < 0f) result.Add(c);
            return result.ToArray();
        }

        // pairs (trigger involved) that overlapped after the last frame
        static HashSet<(Collider, Collider)> overlapping = new HashSet<(Collider, Collider)>(new PairComparer());

        // after each frame: a pair with a trigger that starts to overlap sends OnTriggerEnter to both objects,
        // only where one of the two moves as a body (a CharacterController, or a Rigidbody on its object or an ancestor).
        // Colliders on one object or on an object and its ancestor never pair (as parts of one body).
        internal static void UpdateTriggers()
        {
            List<Collider> live = Live();
            var shapes = new Shape[live.Count];
            var bodies = new bool[live.Count];
            for (int i = 0; i < live.Count; i++) { shapes[i] = live[i].GetShape(); bodies[i] = IsBody(live[i]); }
            var now = new HashSet<(Collider, Collider)>(new PairComparer());
            var entered = new List<(Collider, Collider)>();
            for (int i = 0; i < live.Count; i++)
                for (int j = i + 1; j < live.Count; j++)
                {
                    Collider a = live[i], b = live[j];
                    if (!a.isTrigger && !b.isTrigger) continue;
                    if (!bodies[i] && !bodies[j]) continue;
                    if (Related(a.transform, b.transform)) continue;
                    if (Shape.Separation(shapes[i], shapes[j]) >= 0f) continue;
                    now.Add((a, b));
                    if (!overlapping.Contains((a, b))) entered.Add((a, b));
                }
            overlapping = now;
            // Only OnTriggerEnter is sent here. Unity also sends OnTriggerStay while a pair keeps
            // overlapping and OnTriggerExit when it stops, and this stub sends neither.
            foreach (var (a, b) in entered)
            {
                a.gameObject.SendMessage("OnTriggerEnter", b, SendMessageOptions.DontRequireReceiver);
                b.gameObject.SendMessage("OnTriggerEnter", a, SendMessageOptions.DontRequireReceiver);
            }
        }

        static bool IsBody(Collider c)
        {
            if (c is CharacterController) return true;
            for (Transform t = c.transform; !ReferenceEquals(t, null); t = t.parent) if (t.GetComponent<Rigidbody>() != null) return true;
            return false;
        }

        internal static bool Related(Transform a, Transform b)
        {
            for (Transform t = a; !ReferenceEquals(t, null); t = t.parent) if (ReferenceEquals(t, b)) return true;
            for (Transform t = b; !ReferenceEquals(t, null); t = t.parent) if (ReferenceEquals(t, a)) return true;
            return false;
        }

        class PairComparer : IEqualityComparer<(Collider, Collider)>
        {
            public bool Equals((Collider, Collider) p, (Collider, Collider) q)
            {
                return ReferenceEquals(p.Item1, q.Item1) && ReferenceEquals(p.Item2, q.Item2)
                    || ReferenceEquals(p.Item1, q.Item2) && ReferenceEquals(p.Item2, q.Item1);
            }
            public int GetHashCode((Collider, Collider) p)
            {
                return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(p.Item1) ^ System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(p.Item2);
            }
        }
    }

    // a convex core (point, segment a-b, or axis-aligned box around a with half size ext) grown by radius r
    internal struct Shape
    {
        public Vector3 a, b, ext;
        public float r;

        bool IsBox { get { return ext.x > 0f || ext.y > 0f || ext.z > 0f; } }

        public Shape Shift(Vector3 d) { Shape s = this; s.a += d; s.b += d; return s; }

        public Vector3 Closest(Vector3 p)
        {
            if (IsBox)
                return new Vector3(Mathf.Clamp(p.x, a.x - ext.x, a.x + ext.x), Mathf.Clamp(p.y, a.y - ext.y, a.y + ext.y), Mathf.Clamp(p.z, a.z - ext.z, a.z + ext.z));
            Vector3 d = b - a;
            float len2 = d.sqrMagnitude;
            return len2 < 1e-12f ? a : a + d * Mathf.Clamp01(Vector3.Dot(p - a, d) / len2);
        }

        // < 0 when the two overlap (for two boxes: the largest per-axis gap)
        public static float Separation(Shape A, Shape B) { Vector3 pa, pb; return Separation(A, B, out pa, out pb); }
        public static float Separation(Shape A, Shape B, out Vector3 pa, out Vector3 pb)
        {
            if (A.IsBox && B.IsBox)
            {
                pa = A.a; pb = B.a;
                Vector3 d = A.a - B.a;
                return Mathf.Max(Mathf.Abs(d.x) - A.ext.x - B.ext.x, Mathf.Max(Mathf.Abs(d.y) - A.ext.y - B.ext.y, Mathf.Abs(d.z) - A.ext.z - B.ext.z));
            }
            pa = A.a; pb = B.Closest(pa);
            for (int i = 0; i < 16; i++) { pa = A.Closest(pb); pb = B.Closest(pa); }
            return (pa - pb).magnitude - A.r - B.r;
        }

        // first entry distance along a unit direction
        public bool Ray(Vector3 o, Vector3 v, out float t)
        {
            t = float.MaxValue;
            if (IsBox)
            {
                float tmin = float.MinValue, tmax = float.MaxValue;
                for (int i = 0; i < 3; i++)
                {
                    float oi = i == 0 ? o.x : i == 1 ? o.y : o.z, vi = i == 0 ? v.x : i == 1 ? v.y : v.z;
                    float lo = (i == 0 ? a.x - ext.x : i == 1 ? a.y - ext.y : a.z - ext.z), hi = (i == 0 ? a.x + ext.x : i == 1 ? a.y + ext.y : a.z + ext.z);
                    if (Math.Abs(vi) < 1e-12f) { if (oi < lo || oi > hi) return false; continue; }
                    float t1 = (lo - oi) / vi, t2 = (hi - oi) / vi;
                    if (t1 > t2) { float s = t1; t1 = t2; t2 = s; }
                    tmin = Math.Max(tmin, t1); tmax = Math.Min(tmax, t2);
                }
                if (tmin > tmax || tmin < 0f) return false;
                t = tmin;
                return true;
            }
            if ((o - Closest(o)).sqrMagnitude < r * r) return false;
            bool hit = false;
            float ts;
            if (SphereRay(a, o, v, out ts)) { t = ts; hit = true; }
            if (SphereRay(b, o, v, out ts) && ts < t) { t = ts; hit = true; }
            Vector3 axis = b - a;
            float len = axis.magnitude;
            if (len > 1e-6f)
            {
                Vector3 u = axis / len, w = o - a;
                Vector3 wp = w - u * Vector3.Dot(w, u), vp = v - u * Vector3.Dot(v, u);
                float A = Vector3.Dot(vp, vp), B = 2f * Vector3.Dot(wp, vp), C = Vector3.Dot(wp, wp) - r * r, disc = B * B - 4 * A * C;
                if (A > 1e-12f && disc >= 0f)
                {
                    ts = (-B - (float)Math.Sqrt(disc)) / (2f * A);
                    float s = Vector3.Dot(w + v * ts, u);
                    if (ts >= 0f && s >= 0f && s <= len && ts < t) { t = ts; hit = true; }
                }
            }
            return hit;
        }

        bool SphereRay(Vector3 c, Vector3 o, Vector3 v, out float t)
        {
            Vector3 w = o - c;
            float B = Vector3.Dot(w, v), C = w.sqrMagnitude - r * r, disc = B * B - C;
            t = -B - (float)Math.Sqrt(Math.Max(disc, 0f));
            return disc >= 0f && t >= 0f;
        }
    }

    public struct Ray
    {
        Vector3 dir;
        public Vector3 origin;

        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; dir = direction.normalized; }

        public Vector3 direction { get { return dir; } }
        public Vector3 GetPoint(float distance) { return origin + dir * distance; }
    }

    public struct RaycastHit
    {
        public Vector3 point;
        public float distance;
        public Collider collider;

        /// <summary>
        /// This is always the collider's transform. Unity returns the transform of the Rigidbody
        /// attached to the hit collider when there is one, which can be an ancestor's.
        /// </summary>
        public Transform transform { get { return collider != null ? collider.transform : null; } }
    }

    public struct LayerMask
    {
        static readonly string[] names = { "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI", null, null,
                                           "Player", "Obstacle", "Ground", "Item" };

        // Default 0, Player 8, Obstacle 9, Ground 10, Item 11; -1 for unknown names
        public static int NameToLayer(string layerName) { return Array.IndexOf(names, layerName); }
    }
}
