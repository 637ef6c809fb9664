// Stand-in for the Unity engine (not the real engine): Collider, SphereCollider, BoxCollider, CharacterController, ControllerColliderHit.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Collider : Component
    {
        bool on = true;
        public bool enabled { get { return on; } set { on = value; } }
        public bool isTrigger;

        internal virtual Shape GetShape() { Vector3 p = transform.position; return new Shape { a = p, b = p }; }

        protected static float MaxAbs(float a, float b) { return Mathf.Max(Mathf.Abs(a), Mathf.Abs(b)); }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;

        internal override Shape GetShape()
        {
            Vector3 p = transform.TransformPoint(center), s = transform.lossyScale;
            return new Shape { a = p, b = p, r = radius * MaxAbs(s.x, MaxAbs(s.y, s.z)) };
        }
    }

    // axis-aligned in world space
    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        /// <summary>
        /// Rotation is ignored here, while a Unity box turns with its object.
        /// </summary>
        internal override Shape GetShape()
        {
            Vector3 p = transform.TransformPoint(center), s = transform.lossyScale;
            return new Shape { a = p, b = p, ext = new Vector3(size.x * Mathf.Abs(s.x), size.y * Mathf.Abs(s.y), size.z * Mathf.Abs(s.z)) * 0.5f };
        }
    }

    public enum CollisionFlags { None = 0, Sides = 1, Above = 2, Below = 4 }

    // an upright capsule in world space
    public class CharacterController : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;
        public float height = 2f;
        // the last Move's downward part was stopped by a non-trigger collider (any layer)
        public bool isGrounded { get; private set; }

        internal override Shape GetShape()
        {
            Vector3 p = transform.TransformPoint(center), s = transform.lossyScale;
            float r = radius * MaxAbs(s.x, s.z), half = Mathf.Max(height * Mathf.Abs(s.y) * 0.5f - r, 0f);
            return new Shape { a = p - Vector3.up * half, b = p + Vector3.up * half, r = r };
        }

        // moves the vertical part, then the horizontal part; a part that would go (deeper) into a non-trigger
        // collider of another body stops where it still fits; the mover gets OnControllerColliderHit once per such collider
        public CollisionFlags Move(Vector3 motion)
        {
            var others = new List<Collider>();
            foreach (Collider c in Physics.Live())
                if (!c.isTrigger && !ReferenceEquals(c, this) && !Physics.Related(transform, c.transform)) others.Add(c);
            var hits = new List<Collider>();
            CollisionFlags flags = CollisionFlags.None;
            // Unity sweeps the whole motion at once and slides along surfaces, using step offset
            // and slope limit. Here each axis part simply stops short of the blocker.
            if (Step(new Vector3(0, motion.y, 0), others, hits)) flags |= motion.y < 0 ? CollisionFlags.Below : CollisionFlags.Above;
            if (Step(new Vector3(motion.x, 0, motion.z), others, hits)) flags |= CollisionFlags.Sides;
            isGrounded = (flags & CollisionFlags.Below) != 0;
            foreach (Collider c in hits)
            {
                var hit = new ControllerColliderHit { collider = c };
                gameObject.SendMessage("OnControllerColliderHit", hit, SendMessageOptions.DontRequireReceiver);
            }
            return flags;
        }

        bool Step(Vector3 d, List<Collider> others, List<Collider> hits)
        {
            if (d.sqrMagnitude == 0f) return false;
            Shape me = GetShape();
            var blockers = new List<Collider>();
            foreach (Collider c in others) if (Blocks(me, c.GetShape(), d)) blockers.Add(c);
            if (blockers.Count == 0) { transform.position += d; return false; }
            foreach (Collider c in blockers) if (!hits.Contains(c)) hits.Add(c);
            float lo = 0f, hi = 1f;
            for (int i = 0; i < 10; i++)
            {
                float mid = (lo + hi) * 0.5f;
                bool free = true;
                foreach (Collider c in blockers) if (Blocks(me, c.GetShape(), d * mid)) { free = false; break; }
                if (free) lo = mid; else hi = mid;
            }
            transform.position += d * lo;
            return true;
        }

        static bool Blocks(Shape me, Shape other, Vector3 d)
        {
            float after = Shape.Separation(me.Shift(d), other);
            return after < 0f && after < Shape.Separation(me, other) - 1e-6f;
        }
    }

    public class ControllerColliderHit
    {
        /// <summary>
        /// Only collider is filled, while Unity's hit also carries point, normal, move direction
        /// and move length.
        /// </summary>
        public Collider collider;
    }
}
