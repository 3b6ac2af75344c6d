// Stand-in for the Unity engine (not Unity's code): 2D colliders as axis-aligned boxes, and the ray test.
using System;

namespace UnityEngine
{
    public class Collider2D : Behaviour
    {
        /// <summary>The box in world units: position plus offset, size times the scale.</summary>
        internal virtual bool Box(out Vector2 min, out Vector2 max) { min = max = default; return false; }

        internal bool Contains(Vector2 p) =>
            Box(out Vector2 min, out Vector2 max) && p.x >= min.x && p.x <= max.x && p.y >= min.y && p.y <= max.y;
    }

    public class BoxCollider2D : Collider2D
    {
        internal Vector2 size = new Vector2(1f, 1f);
        internal Vector2 offset;

        /// <summary>The stand-in's way to give the box its size and offset (the host builds the scene with it).</summary>
        public void SetBox(Vector2 size, Vector2 offset) { this.size = size; this.offset = offset; }

        internal override bool Box(out Vector2 min, out Vector2 max)
        {
            Vector3 s = transform.lossyScale, p = transform.position;
            Vector2 c = new Vector2(p.x + offset.x * s.x, p.y + offset.y * s.y);
            Vector2 half = new Vector2(Math.Abs(size.x * s.x) / 2f, Math.Abs(size.y * s.y) / 2f);
            min = c - half; max = c + half;
            return true;
        }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider { get; internal set; }
    }

    public static class Physics2D
    {
        /// <summary>The first enabled collider that the ray meets; one that holds the origin comes first (lowest z among those).</summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction)
        {
            Collider2D best = null; float bestDist = float.MaxValue, bestZ = float.MaxValue;
            foreach (Collider2D c in Engine.LiveColliders())
            {
                float dist = Distance(c, origin, direction);
                float z = c.transform.position.z;
                if (dist < 0f) continue;
                if (dist < bestDist || (dist == bestDist && z < bestZ)) { best = c; bestDist = dist; bestZ = z; }
            }
            return new RaycastHit2D { collider = best };
        }

        /// <summary>Distance along the ray to the box (0 inside it), or -1 when the ray misses it.</summary>
        static float Distance(Collider2D c, Vector2 o, Vector2 d)
        {
            if (!c.Box(out Vector2 min, out Vector2 max)) return -1f;
            float tMin = 0f, tMax = float.MaxValue;
            if (!Slab(o.x, d.x, min.x, max.x, ref tMin, ref tMax) || !Slab(o.y, d.y, min.y, max.y, ref tMin, ref tMax)) return -1f;
            return tMin;
        }

        static bool Slab(float o, float d, float min, float max, ref float tMin, ref float tMax)
        {
            if (Math.Abs(d) < 1e-9f) return o >= min && o <= max;
            float t1 = (min - o) / d, t2 = (max - o) / d;
            if (t1 > t2) (t1, t2) = (t2, t1);
            tMin = Math.Max(tMin, t1); tMax = Math.Min(tMax, t2);
            return tMin <= tMax;
        }
    }
}
