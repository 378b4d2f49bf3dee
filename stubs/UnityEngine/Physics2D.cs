// Stand-in for the Unity engine: 2D colliders, point queries and trigger/collision messages (UnityEngine).
// There is no dynamics: bodies do not move by themselves; contacts are found from overlapping shapes.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Finds 2D contacts and point or ray hits from collider outlines in world space. Boxes,
    /// polygons and edges are built from their points, and circles become 16-point polygons. Step
    /// compares every live pair once per call and sends enter and exit messages, and nothing moves
    /// by itself. Unlike Unity, RigidbodyType2D here has no Static member.
    /// </summary>
    public enum RigidbodyType2D { Dynamic = 0, Kinematic = 1 }

    public sealed class Rigidbody2D : Component
    {
        public RigidbodyType2D bodyType = RigidbodyType2D.Dynamic;
    }

    public abstract class Collider2D : Behaviour
    {
        internal int serial;
        public bool isTrigger;
        public Vector2 offset;
        public Rigidbody2D attachedRigidbody => gameObject.GetComponentInParent<Rigidbody2D>();

        /// <summary>The shape in world space, as closed polygons (an edge collider gives an open line).</summary>
        internal abstract List<Vector2> WorldShape();
        internal virtual bool Closed => true;

        public bool OverlapPoint(Vector2 point)
        {
            if (!isActiveAndEnabled) return false;
            return Closed && Geometry.Inside(WorldShape(), point);
        }

        public Bounds bounds
        {
            get
            {
                var s = WorldShape();
                if (s.Count == 0) return new Bounds(transform.position, Vector3.zero);
                float x0 = s.Min(p => p.x), x1 = s.Max(p => p.x), y0 = s.Min(p => p.y), y1 = s.Max(p => p.y);
                return new Bounds(new Vector3((x0 + x1) / 2, (y0 + y1) / 2, transform.position.z), new Vector3(x1 - x0, y1 - y0, 0));
            }
        }

        internal List<Vector2> Transformed(IEnumerable<Vector2> local) => local.Select(p => (Vector2)transform.TransformPoint(p + offset)).ToList();
    }

    public sealed class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = Vector2.one;
        internal override List<Vector2> WorldShape()
        {
            float x = size.x / 2, y = size.y / 2;
            return Transformed(new[] { new Vector2(-x, -y), new Vector2(-x, y), new Vector2(x, y), new Vector2(x, -y) });
        }
    }

    public sealed class CircleCollider2D : Collider2D
    {
        public float radius { get; set; } = 0.5f;
        internal override List<Vector2> WorldShape()
        {
            Vector3 s = transform.lossyScale;
            float r = radius * Math.Max(Math.Abs(s.x), Math.Abs(s.y));
            Vector2 c = transform.TransformPoint(offset);
            var pts = new List<Vector2>();
            for (int i = 0; i < 16; i++)
            {
                double a = i * Math.PI / 8;
                pts.Add(new Vector2(c.x + r * (float)Math.Cos(a), c.y + r * (float)Math.Sin(a)));
            }
            return pts;
        }
    }

    public sealed class PolygonCollider2D : Collider2D
    {
        public Vector2[] points = { new Vector2(-0.5f, -0.5f), new Vector2(-0.5f, 0.5f), new Vector2(0.5f, 0.5f), new Vector2(0.5f, -0.5f) };
        internal override List<Vector2> WorldShape() => Transformed(points);
    }

    public sealed class EdgeCollider2D : Collider2D
    {
        public Vector2[] points = { new Vector2(-0.5f, 0), new Vector2(0.5f, 0) };
        internal override List<Vector2> WorldShape() => Transformed(points);
        internal override bool Closed => false;
    }

    /// <summary>
    /// Only the two colliders are filled in here, while Unity's Collision2D also carries contact
    /// points, relative velocity and the bodies involved.
    /// </summary>
    public class Collision2D
    {
        public Collider2D collider { get; internal set; }
        public Collider2D otherCollider { get; internal set; }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider { get; internal set; }
        public Vector2 point { get; internal set; }
    }

    public static class Physics2D
    {
        public const int AllLayers = -1;
        public const int IgnoreRaycastLayer = 1 << 2;
        internal static readonly HashSet<(Collider2D, Collider2D)> contacts = new HashSet<(Collider2D, Collider2D)>();

        static IEnumerable<Collider2D> Live() =>
            Host.sceneObjects.Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<Collider2D>().Where(c => !c.destroyed && c.enabled);

        /// <summary>
        /// Without a mask this uses AllLayers, so it also returns colliders on the Ignore Raycast
        /// layer, which Unity's default mask leaves out.
        /// </summary>
        public static Collider2D[] OverlapPointAll(Vector2 point) => OverlapPointAll(point, AllLayers);
        public static Collider2D[] OverlapPointAll(Vector2 point, int layerMask) =>
            Live().Where(c => (layerMask & (1 << c.gameObject.layer)) != 0 && c.OverlapPoint(point)).ToArray();

        /// <summary>A zero-length ray hits what holds its origin; otherwise the first shape along it.</summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction) => Raycast(origin, direction, 1000f);
        /// <summary>
        /// The ray is sampled every 0.02 units, and the returned point is the first sample inside a
        /// shape rather than the exact edge Unity reports. The short overload stops at 1000 units,
        /// where Unity's default distance is unlimited.
        /// </summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance)
        {
            Vector2 dir = direction.magnitude > 0 ? direction / direction.magnitude : Vector2.zero;
            float step = 0.02f;
            for (float d = 0; d <= (dir == Vector2.zero ? 0 : distance); d += step)
            {
                Vector2 p = origin + dir * d;
                Collider2D hit = Live().Where(c => (IgnoreRaycastLayer & (1 << c.gameObject.layer)) == 0 && c.OverlapPoint(p)).OrderBy(c => c.serial).FirstOrDefault();
                if (hit != null) return new RaycastHit2D { collider = hit, point = p };
            }
            return default;
        }

        /// <summary>The collider the pointer picks: nearest to the camera, then drawn last.</summary>
        internal static Collider2D TopmostAt(Vector3 world) =>
            Live().Where(c => (IgnoreRaycastLayer & (1 << c.gameObject.layer)) == 0 && c.OverlapPoint(world))
                  .OrderBy(c => c.transform.position.z)
                  .ThenByDescending(c => c.GetComponent<SpriteRenderer>()?.sortingOrder ?? int.MinValue)
                  .ThenByDescending(c => c.serial)
                  .FirstOrDefault();

        /// <summary>Enter and exit messages for pairs that begin or stop touching, by Unity's rules.</summary>
        internal static void Step()
        {
            var list = Live().ToList();
            var shapes = list.ToDictionary(c => c, c => c.WorldShape());
            var now = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < list.Count; i++)
                for (int j = i + 1; j < list.Count; j++)
                {
                    Collider2D a = list[i], b = list[j];
                    Rigidbody2D ra = a.attachedRigidbody, rb = b.attachedRigidbody;
                    if (ra == null && rb == null) continue;
                    if (ra != null && ra == rb) continue;
                    bool trigger = a.isTrigger || b.isTrigger;
                    if (!trigger && !(ra != null && ra.bodyType == RigidbodyType2D.Dynamic) && !(rb != null && rb.bodyType == RigidbodyType2D.Dynamic)) continue;
                    if (!Geometry.Overlap(shapes[a], a.Closed, shapes[b], b.Closed)) continue;
                    var key = a.serial < b.serial ? (a, b) : (b, a);
                    now.Add(key);
                }
            // Only Enter and Exit are sent, while Unity also sends OnTriggerStay2D and
            // OnCollisionStay2D for pairs that stay in touch.
            foreach (var pair in now.Where(p => !contacts.Contains(p)).ToList()) Notify(pair, "Enter");
            foreach (var pair in contacts.Where(p => !now.Contains(p)).ToList()) Notify(pair, "Exit");
            contacts.Clear();
            contacts.UnionWith(now);
        }

        static void Notify((Collider2D, Collider2D) pair, string phase)
        {
            var (a, b) = pair;
            if (a.isTrigger || b.isTrigger)
            {
                Host.SendMessage(a.gameObject, "OnTrigger" + phase + "2D", b, true, false);
                Host.SendMessage(b.gameObject, "OnTrigger" + phase + "2D", a, true, false);
            }
            else
            {
                Host.SendMessage(a.gameObject, "OnCollision" + phase + "2D", new Collision2D { collider = b, otherCollider = a }, true, false);
                Host.SendMessage(b.gameObject, "OnCollision" + phase + "2D", new Collision2D { collider = a, otherCollider = b }, true, false);
            }
        }
    }

    static class Geometry
    {
        internal static bool Inside(List<Vector2> poly, Vector2 p)
        {
            bool inside = false;
            for (int i = 0, j = poly.Count - 1; i < poly.Count; j = i++)
            {
                Vector2 a = poly[i], b = poly[j];
                if ((a.y > p.y) != (b.y > p.y) && p.x < (b.x - a.x) * (p.y - a.y) / (b.y - a.y) + a.x) inside = !inside;
            }
            return inside;
        }

        static bool Cross(Vector2 a, Vector2 b, Vector2 c, Vector2 d)
        {
            float Orient(Vector2 p, Vector2 q, Vector2 r) => (q.x - p.x) * (r.y - p.y) - (q.y - p.y) * (r.x - p.x);
            float o1 = Orient(a, b, c), o2 = Orient(a, b, d), o3 = Orient(c, d, a), o4 = Orient(c, d, b);
            return o1 * o2 <= 0 && o3 * o4 <= 0 && !(o1 == 0 && o2 == 0 && o3 == 0 && o4 == 0);
        }

        internal static bool Overlap(List<Vector2> a, bool aClosed, List<Vector2> b, bool bClosed)
        {
            if (a.Count == 0 || b.Count == 0) return false;
            float ax0 = a.Min(p => p.x), ax1 = a.Max(p => p.x), ay0 = a.Min(p => p.y), ay1 = a.Max(p => p.y);
            float bx0 = b.Min(p => p.x), bx1 = b.Max(p => p.x), by0 = b.Min(p => p.y), by1 = b.Max(p => p.y);
            if (ax1 < bx0 || bx1 < ax0 || ay1 < by0 || by1 < ay0) return false;
            int na = aClosed ? a.Count : a.Count - 1, nb = bClosed ? b.Count : b.Count - 1;
            for (int i = 0; i < na; i++)
                for (int j = 0; j < nb; j++)
                    if (Cross(a[i], a[(i + 1) % a.Count], b[j], b[(j + 1) % b.Count])) return true;
            return (aClosed && Inside(a, b[0])) || (bClosed && Inside(b, a[0]));
        }
    }
}
