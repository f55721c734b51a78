// Stand-in for the Unity engine's 2D physics: axis-aligned box colliders, trigger messages and ray casts.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Collider2D : Behaviour
    {
        public bool isTrigger;
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);
        public Vector2 offset;

        internal Vector2 Min { get { return Center - Half; } }
        internal Vector2 Max { get { return Center + Half; } }
        Vector2 Center { get { return (Vector2)transform.position + offset; } }

        Vector2 Half
        {
            get
            {
                Vector3 s = transform.lossyScale;
                return new Vector2(size.x * Mathf.Abs(s.x), size.y * Mathf.Abs(s.y)) / 2;
            }
        }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
        public Vector2 point;
        public float distance;
    }

    public static class Physics2D
    {
        static HashSet<(BoxCollider2D, BoxCollider2D)> touching = new HashSet<(BoxCollider2D, BoxCollider2D)>();

        static List<BoxCollider2D> Colliders()
        {
            return Engine.objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components).OfType<BoxCollider2D>().Where(c => c.enabled).ToList();
        }

        static bool Overlap(BoxCollider2D a, BoxCollider2D b)
        {
            return a.Min.x < b.Max.x && b.Min.x < a.Max.x && a.Min.y < b.Max.y && b.Min.y < a.Max.y;
        }

        /// <summary>Run once a frame: colliders that start or stop overlapping (one of them a trigger) tell both objects.</summary>
        internal static void Simulate()
        {
            var all = Colliders();
            var now = new HashSet<(BoxCollider2D, BoxCollider2D)>();
            for (int i = 0; i < all.Count; i++)
            {
                for (int j = i + 1; j < all.Count; j++)
                {
                    if ((all[i].isTrigger || all[j].isTrigger) && Overlap(all[i], all[j])) now.Add((all[i], all[j]));
                }
            }
            foreach (var (a, b) in now.Where(p => !touching.Contains(p)).ToList())
            {
                if (a.enabled && b.enabled && a.gameObject.activeInHierarchy && b.gameObject.activeInHierarchy) Tell(a, b, "OnTriggerEnter2D");
            }
            foreach (var (a, b) in touching.Where(p => !now.Contains(p)).ToList())
            {
                if (!a.destroyed && !b.destroyed) Tell(a, b, "OnTriggerExit2D");
            }
            touching = now;
        }

        static void Tell(BoxCollider2D a, BoxCollider2D b, string message)
        {
            foreach (var c in a.gameObject.components.ToList()) Engine.Send(c, message, b);
            foreach (var c in b.gameObject.components.ToList()) Engine.Send(c, message, a);
        }

        internal static void Clear() { touching.Clear(); }

        /// <summary>The nearest collider on the ray, triggers included.</summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction)
        {
            var hit = new RaycastHit2D { distance = float.MaxValue };
            Vector2 d = direction / direction.magnitude;
            foreach (var c in Colliders())
            {
                float near = 0, far = float.MaxValue;
                Vector2 min = c.Min, max = c.Max;
                if (!Slab(origin.x, d.x, min.x, max.x, ref near, ref far) || !Slab(origin.y, d.y, min.y, max.y, ref near, ref far)) continue;
                if (near < hit.distance) hit = new RaycastHit2D { collider = c, distance = near, point = origin + d * near };
            }
            if (hit.collider == null) hit.distance = 0;
            return hit;
        }

        static bool Slab(float o, float d, float min, float max, ref float near, ref float far)
        {
            if (Mathf.Abs(d) < 1e-8f) return o >= min && o <= max;
            float t1 = (min - o) / d, t2 = (max - o) / d;
            near = Mathf.Max(near, Mathf.Min(t1, t2));
            far = Mathf.Min(far, Mathf.Max(t1, t2));
            return near <= far;
        }
    }
}
