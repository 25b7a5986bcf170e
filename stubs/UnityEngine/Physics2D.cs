// Stand-in for UnityEngine's 2D physics queries over circle and box colliders in world space (no rotation), and
// OnTriggerEnter2D when two enabled colliders, one of them a trigger, start to overlap.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public abstract class Collider2D : Behaviour
    {
        public bool isTrigger { get; set; }
        /// <summary>
        /// There is no offset property: the centre is the transform position, while Unity adds the
        /// collider's offset.
        /// </summary>
        internal Vector2 Center => transform.position;
        internal abstract bool Contains(Vector2 p);
        /// <summary>Closest point of the collider to <paramref name="p"/> (p itself when inside).</summary>
        internal abstract Vector2 Closest(Vector2 p);
        internal bool Live => this && enabled && gameObject.activeInHierarchy && !gameObject._isPrefab;
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius { get; set; } = 0.5f;
        internal float WorldRadius => radius * Math.Max(Math.Abs(transform.lossyScale.x), Math.Abs(transform.lossyScale.y));
        internal override bool Contains(Vector2 p) => Vector2.Distance(p, Center) <= WorldRadius;
        internal override Vector2 Closest(Vector2 p) { var d = p - Center; return d.magnitude <= WorldRadius ? p : Center + d.normalized * WorldRadius; }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = Vector2.one;
        internal Vector2 Half => new Vector2(Math.Abs(size.x * transform.lossyScale.x) / 2, Math.Abs(size.y * transform.lossyScale.y) / 2);
        internal override bool Contains(Vector2 p) => Closest(p) == p;
        internal override Vector2 Closest(Vector2 p)
        {
            Vector2 c = Center, h = Half;
            return new Vector2(Mathf.Clamp(p.x, c.x - h.x, c.x + h.x), Mathf.Clamp(p.y, c.y - h.y, c.y + h.y));
        }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider { get; internal set; }
        public Vector2 point { get; internal set; }
        public float distance { get; internal set; }
        public Transform transform => collider?.transform;
    }

    public struct LayerMask
    {
        static readonly List<string> _names = new List<string> { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "" };
        /// <summary>The layer of that name; a name not yet known gets the next free user layer.</summary>
        public static int NameToLayer(string layerName)
        {
            int i = _names.IndexOf(layerName);
            // Unity returns -1 for a name that is not defined among its layers, instead of adding
            // it.
            if (i < 0) { _names.Add(layerName); i = _names.Count - 1; }
            return i;
        }
        public static int GetMask(params string[] layerNames) => layerNames.Aggregate(0, (m, n) => m | 1 << NameToLayer(n));
    }

    public static class Physics2D
    {
        static HashSet<(Collider2D, Collider2D)> _touching = new HashSet<(Collider2D, Collider2D)>();
        internal static void Reset() => _touching.Clear();
        static IEnumerable<Collider2D> All(int layerMask) =>
            Engine.Objects.Where(g => !g._destroyed && g.activeInHierarchy && (layerMask & 1 << g.layer) != 0).SelectMany(g => g._components.OfType<Collider2D>()).Where(c => c.Live);

        public static Collider2D[] OverlapCircleAll(Vector2 point, float radius, int layerMask = -5) =>
            All(layerMask).Where(c => Vector2.Distance(c.Closest(point), point) <= radius).ToArray();

        /// <summary>Colliders along the ray, nearest first (a zero direction asks for those containing the origin).</summary>
        public static int RaycastNonAlloc(Vector2 origin, Vector2 direction, RaycastHit2D[] results, float distance = float.PositiveInfinity, int layerMask = -5)
        {
            var dir = direction.normalized;
            var hits = new List<RaycastHit2D>();
            foreach (var c in All(layerMask))
            {
                float d = c.Contains(origin) ? 0f : dir == Vector2.zero ? -1f : Entry(c, origin, dir, distance);
                if (d >= 0) hits.Add(new RaycastHit2D { collider = c, point = origin + dir * d, distance = d });
            }
            int n = Math.Min(hits.Count, results.Length);
            hits.OrderBy(h => h.distance).Take(n).ToArray().CopyTo(results, 0);
            return n;
        }

        /// <summary>Distance where the ray first enters the collider, or -1.</summary>
        static float Entry(Collider2D c, Vector2 o, Vector2 dir, float max)
        {
            if (c is CircleCollider2D circle)
            {
                var m = o - circle.Center;
                float b = Vector2.Dot(m, dir), q = Vector2.Dot(m, m) - circle.WorldRadius * circle.WorldRadius, disc = b * b - q;
                float t = disc < 0 ? -1 : -b - MathF.Sqrt(disc);
                return t >= 0 && t <= max ? t : -1;
            }
            var box = (BoxCollider2D)c;
            Vector2 lo = box.Center - box.Half, hi = box.Center + box.Half;
            float tmin = 0, tmax = max;
            for (int i = 0; i < 2; i++)
            {
                float oi = i == 0 ? o.x : o.y, di = i == 0 ? dir.x : dir.y, l = i == 0 ? lo.x : lo.y, h = i == 0 ? hi.x : hi.y;
                if (Math.Abs(di) < 1e-8f) { if (oi < l || oi > h) return -1; continue; }
                float t1 = (l - oi) / di, t2 = (h - oi) / di;
                tmin = Math.Max(tmin, Math.Min(t1, t2));
                tmax = Math.Min(tmax, Math.Max(t1, t2));
            }
            return tmin <= tmax ? tmin : -1;
        }

        static bool Overlap(Collider2D a, Collider2D b) =>
            a is CircleCollider2D ca ? Vector2.Distance(b.Closest(ca.Center), ca.Center) <= ca.WorldRadius
            : b is CircleCollider2D ? Overlap(b, a)
            : Math.Abs(a.Center.x - b.Center.x) <= ((BoxCollider2D)a).Half.x + ((BoxCollider2D)b).Half.x
              && Math.Abs(a.Center.y - b.Center.y) <= ((BoxCollider2D)a).Half.y + ((BoxCollider2D)b).Half.y;

        /// <summary>Called once a frame: OnTriggerEnter2D(other) on both objects for each pair that started to overlap.</summary>
        internal static void Simulate()
        {
            var all = All(-1).ToList();
            var now = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < all.Count; i++)
                for (int j = i + 1; j < all.Count; j++)
                {
                    Collider2D a = all[i], b = all[j];
                    // Neither collider needs a Rigidbody2D here; in Unity a trigger message is
                    // sent only when at least one of the two has one.
                    if ((a.isTrigger || b.isTrigger) && a.gameObject != b.gameObject && Overlap(a, b)) now.Add((a, b));
                }
            // Only the enter event is raised; Unity also sends OnTriggerStay2D while the pair
            // overlaps and OnTriggerExit2D when they part.
            foreach (var (a, b) in now.Where(p => !_touching.Contains(p)).ToList())
            {
                Send(a.gameObject, b);
                Send(b.gameObject, a);
            }
            _touching = now;
        }
        static void Send(GameObject go, Collider2D other)
        {
            foreach (var mb in go._components.OfType<MonoBehaviour>().ToArray())
                if (mb._awoken && !mb._destroyed) Engine.Call(mb, "OnTriggerEnter2D", other);
        }
    }
}
