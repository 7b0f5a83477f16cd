// Stand-in for Unity's engine API (UnityEngine): 2D colliders (bounds and point tests from their transform, and the trigger
// messages of the colliders that overlap; no simulation).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Collider2D : Behaviour
    {
        public Vector2 offset;
        public bool isTrigger;
        protected Vector2 Center => transform != null ? (Vector2)transform.TransformPoint(offset) : offset;
        protected Vector2 Scale => transform != null ? (Vector2)transform.lossyScale : Vector2.one;
        protected virtual Vector2 HalfSize => Vector2.zero;
        public Bounds bounds {
            get { Vector2 h = HalfSize; return new Bounds(Center, new Vector3(h.x * 2f, h.y * 2f, 0f)); }
        }
        /// <summary>
        /// Tests the axis-aligned bounds, so on a rotated box the corners of the bounding box count
        /// as inside, unlike Unity, which tests the collider's own shape.
        /// </summary>
        public virtual bool OverlapPoint(Vector2 p) { Bounds b = bounds; return p.x >= b.min.x && p.x <= b.max.x && p.y >= b.min.y && p.y <= b.max.y; }
        public Vector2 ClosestPoint(Vector2 p) => bounds.ClosestPoint(p);

        // Two colliders overlap when their bounds do (two circles: by their radii).
        internal virtual bool Overlaps(Collider2D other)
        {
            Bounds a = bounds, b = other.bounds;
            return a.min.x < b.max.x && b.min.x < a.max.x && a.min.y < b.max.y && b.min.y < a.max.y;
        }

        // Every collider made, and the pairs of colliders (a trigger among them) that overlapped at the last check.
        static readonly List<Collider2D> colliders = new List<Collider2D>();
        static HashSet<(Collider2D, Collider2D)> contacts = new HashSet<(Collider2D, Collider2D)>();
        public Collider2D() { colliders.Add(this); }

        // Once a frame: when an enabled trigger collider and another enabled collider (of another object) begin or cease to
        // overlap (or one of them is disabled or destroyed), OnTriggerEnter2D / OnTriggerExit2D go to the components of both
        // objects, each given the other's collider.
        internal static void CheckTriggers()
        {
            // Unlike Unity, neither object needs a Rigidbody2D for these messages, and
            // OnTriggerStay2D is never sent for pairs that keep overlapping.
            colliders.RemoveAll(c => c.destroyed);
            var live = colliders.Where(c => c.enabledState).ToList();
            if (contacts.Count == 0 && !live.Any(c => c.isTrigger)) return;
            var now = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < live.Count; i++)
                for (int j = i + 1; j < live.Count; j++)
                    if ((live[i].isTrigger || live[j].isTrigger) && live[i].gameObject != live[j].gameObject && live[i].Overlaps(live[j]))
                        now.Add((live[i], live[j]));
            var ended = contacts.Where(p => !now.Contains(p)).ToList();
            var begun = now.Where(p => !contacts.Contains(p)).ToList();
            contacts = now;
            foreach (var (a, b) in ended) Send(a, b, "OnTriggerExit2D");
            foreach (var (a, b) in begun) Send(a, b, "OnTriggerEnter2D");
        }
        internal static void ResetTriggers() { colliders.Clear(); contacts.Clear(); }

        static void Send(Collider2D a, Collider2D b, string message)
        {
            if (!a.gameObject.destroyed) Engine.SendMessageTo(new[] { a.gameObject }, message, b, SendMessageOptions.DontRequireReceiver);
            if (!b.gameObject.destroyed) Engine.SendMessageTo(new[] { b.gameObject }, message, a, SendMessageOptions.DontRequireReceiver);
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;
        protected override Vector2 HalfSize { get { Vector2 s = Scale; return new Vector2(MathF.Abs(size.x * s.x), MathF.Abs(size.y * s.y)) * 0.5f; } }
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
        float WorldRadius { get { Vector2 s = Scale; return radius * MathF.Max(MathF.Abs(s.x), MathF.Abs(s.y)); } }
        protected override Vector2 HalfSize => new Vector2(WorldRadius, WorldRadius);
        public override bool OverlapPoint(Vector2 p) => (p - Center).sqrMagnitude <= WorldRadius * WorldRadius;
        internal override bool Overlaps(Collider2D other) =>
            other is CircleCollider2D c ? (c.Center - Center).magnitude < c.WorldRadius + WorldRadius : base.Overlaps(other);
    }

    public class PolygonCollider2D : Collider2D
    {
        Vector2[] pts = { new Vector2(-0.5f, -0.5f), new Vector2(0.5f, -0.5f), new Vector2(0.5f, 0.5f), new Vector2(-0.5f, 0.5f) };
        public Vector2[] points { get => (Vector2[])pts.Clone(); set => pts = (Vector2[])(value ?? Array.Empty<Vector2>()).Clone(); }
        /// <summary>
        /// The index is ignored, so every index gives the one point list, while Unity keeps a
        /// separate point list for each path.
        /// </summary>
        public Vector2[] GetPath(int index) => points;
        Vector2 World(Vector2 p) => transform != null ? (Vector2)transform.TransformPoint(p + offset) : p + offset;
        protected override Vector2 HalfSize {
            get {
                if (pts.Length == 0) return Vector2.zero;
                Vector2 c = Center, h = Vector2.zero;
                foreach (var p in pts) { Vector2 w = World(p) - c; h = Vector2.Max(h, new Vector2(MathF.Abs(w.x), MathF.Abs(w.y))); }
                return h;
            }
        }
        public override bool OverlapPoint(Vector2 p)
        {
            bool inside = false;
            for (int i = 0, j = pts.Length - 1; i < pts.Length; j = i++) {
                Vector2 a = World(pts[i]), b = World(pts[j]);
                if ((a.y > p.y) != (b.y > p.y) && p.x < (b.x - a.x) * (p.y - a.y) / (b.y - a.y) + a.x) inside = !inside;
            }
            return inside;
        }
    }
}
