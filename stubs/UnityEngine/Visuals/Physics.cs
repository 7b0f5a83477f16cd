// Stand-in for Unity's engine API (UnityEngine): 2D colliders (bounds and point tests from their transform; no simulation).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Collider2D : Behaviour
    {
        public Vector2 offset;
        protected Vector2 Center => transform != null ? (Vector2)transform.TransformPoint(offset) : offset;
        protected Vector2 Scale => transform != null ? (Vector2)transform.lossyScale : Vector2.one;
        protected virtual Vector2 HalfSize => Vector2.zero;
        public Bounds bounds {
            get { Vector2 h = HalfSize; return new Bounds(Center, new Vector3(h.x * 2f, h.y * 2f, 0f)); }
        }
        public virtual bool OverlapPoint(Vector2 p) { Bounds b = bounds; return p.x >= b.min.x && p.x <= b.max.x && p.y >= b.min.y && p.y <= b.max.y; }
        public Vector2 ClosestPoint(Vector2 p) => bounds.ClosestPoint(p);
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
    }

    public class PolygonCollider2D : Collider2D
    {
        Vector2[] pts = { new Vector2(-0.5f, -0.5f), new Vector2(0.5f, -0.5f), new Vector2(0.5f, 0.5f), new Vector2(-0.5f, 0.5f) };
        public Vector2[] points { get => (Vector2[])pts.Clone(); set => pts = (Vector2[])(value ?? Array.Empty<Vector2>()).Clone(); }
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
