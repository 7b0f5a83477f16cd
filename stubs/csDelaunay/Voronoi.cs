// Stand-in for csDelaunay (Voronoi diagrams): Voronoi, Site, Edge, LR, Vector2f, Rectf.
using System;
using System.Collections.Generic;

// Vector2f and Rectf live in the global namespace, as the game names Vector2f without using csDelaunay.
[Serializable]
public struct Vector2f : IEquatable<Vector2f>
{
    public float x, y;
    public static readonly Vector2f zero = new Vector2f(0f, 0f);

    public Vector2f(float x, float y) { this.x = x; this.y = y; }
    public Vector2f(double x, double y) { this.x = (float)x; this.y = (float)y; }

    public float magnitude => (float)Math.Sqrt(x * x + y * y);
    public void Normalize() { float m = magnitude; if (m > 0f) { x /= m; y /= m; } }
    public float DistanceSquare(Vector2f v) => DistanceSquare(this, v);
    public static float DistanceSquare(Vector2f a, Vector2f b) { float dx = a.x - b.x, dy = a.y - b.y; return dx * dx + dy * dy; }

    public static Vector2f operator +(Vector2f a, Vector2f b) => new Vector2f(a.x + b.x, a.y + b.y);
    public static Vector2f operator -(Vector2f a, Vector2f b) => new Vector2f(a.x - b.x, a.y - b.y);
    public static Vector2f operator *(Vector2f a, float f) => new Vector2f(a.x * f, a.y * f);
    public static Vector2f operator *(float f, Vector2f a) => new Vector2f(a.x * f, a.y * f);
    public static Vector2f operator /(Vector2f a, float f) => new Vector2f(a.x / f, a.y / f);
    public static bool operator ==(Vector2f a, Vector2f b) => a.x == b.x && a.y == b.y;
    public static bool operator !=(Vector2f a, Vector2f b) => !(a == b);
    public bool Equals(Vector2f o) => this == o;
    public override bool Equals(object o) => o is Vector2f v && this == v;
    public override int GetHashCode() => HashCode.Combine(x, y);
    public override string ToString() => $"Vector2f({x}, {y})";
}

[Serializable]
public struct Rectf
{
    public float x, y, width, height;
    public Rectf(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
    public float left => x;
    public float right => x + width;
    public float top => y;
    public float bottom => y + height;
    public Vector2f topLeft => new Vector2f(left, top);
    public Vector2f bottomRight => new Vector2f(right, bottom);
}

namespace csDelaunay
{
    public enum LR { LEFT, RIGHT }

    public class Site
    {
        public Vector2f Coord;
        public int SiteIndex;
        public readonly List<Edge> Edges = new List<Edge>();
        internal List<Vector2f> region = new List<Vector2f>();
        readonly Voronoi voronoi;

        internal Site(Voronoi voronoi, Vector2f coord, int index) { this.voronoi = voronoi; Coord = coord; SiteIndex = index; }

        public float x => Coord.x;
        public float y => Coord.y;
        public float Dist(Vector2f p) => (float)Math.Sqrt(Vector2f.DistanceSquare(Coord, p));

        public List<Site> NeighborSites() {
            var result = new List<Site>();
            foreach (var e in Edges) result.Add(e.LeftSite == this ? e.RightSite : e.LeftSite);
            return result;
        }

        // The site's cell, clipped to the given bounds (the diagram's own cell when the bounds are its plot bounds).
        public List<Vector2f> Region(Rectf clippingBounds) {
            if (clippingBounds.Equals(voronoi.PlotBounds)) return new List<Vector2f>(region);
            var poly = voronoi.Cell(SiteIndex, clippingBounds, out _);
            return poly.ConvertAll(p => new Vector2f(p.X, p.Y));
        }

        public override string ToString() => $"Site {SiteIndex}: {Coord}";
    }

    public class Edge
    {
        static int nextIndex;
        public int EdgeIndex;
        public Site LeftSite, RightSite;
        public Dictionary<LR, Vector2f> ClippedEnds;

        /// <summary>
        /// This stub always sets both clipped ends, because edges are made only from cell sides
        /// inside the plot bounds; in csDelaunay, ClippedEnds stays null for an edge that falls
        /// outside the plot bounds.
        /// </summary>
        internal Edge(Site left, Site right, Vector2f a, Vector2f b) {
            EdgeIndex = nextIndex++;
            LeftSite = left; RightSite = right;
            ClippedEnds = new Dictionary<LR, Vector2f> { [LR.LEFT] = a, [LR.RIGHT] = b };
        }

        public Site Site(LR lr) => lr == LR.LEFT ? LeftSite : RightSite;
        public override string ToString() => $"Edge {EdgeIndex}: sites {LeftSite.SiteIndex}-{RightSite.SiteIndex}";
    }

    // Each site's cell is the plot rectangle clipped by the half-planes closer to it than to every other
    // site (O(n^2), fine for map-sized point counts). Two sites whose cells share a side are Delaunay
    // neighbours, and that side is their Edge. Shared corners are snapped to one value, so the clipped ends
    // of the edges meeting at a Voronoi vertex are equal.
    public class Voronoi
    {
        internal struct P { public double X, Y; public int Label; public P(double x, double y, int l) { X = x; Y = y; Label = l; } }

        readonly List<Site> sites = new List<Site>();
        public Rectf PlotBounds { get; private set; }
        public Dictionary<Vector2f, Site> SitesIndexedByLocation { get; } = new Dictionary<Vector2f, Site>();
        public List<Edge> Edges { get; } = new List<Edge>();

        public Voronoi(List<Vector2f> points, Rectf plotBounds) : this(points, plotBounds, 0) { }

        public Voronoi(List<Vector2f> points, Rectf plotBounds, int lloydIterations) {
            PlotBounds = plotBounds;
            Build(points);
            LloydRelaxation(lloydIterations);
        }

        // Moves every site to the centroid of its clipped cell and recomputes the diagram, n times.
        public void LloydRelaxation(int nbIterations) {
            for (int it = 0; it < nbIterations; it++) {
                var moved = new List<Vector2f>();
                foreach (var s in sites) moved.Add(Centroid(Cell(s.SiteIndex, PlotBounds, out _), s.Coord));
                Build(moved);
            }
        }

        public List<Vector2f> SiteCoords() => sites.ConvertAll(s => s.Coord);
        public List<List<Vector2f>> Regions() => sites.ConvertAll(s => s.Region(PlotBounds));
        public List<Vector2f> Region(Vector2f p) => SitesIndexedByLocation.TryGetValue(p, out var s) ? s.Region(PlotBounds) : new List<Vector2f>();

        public List<Vector2f> NeighborSitesForSite(Vector2f coord) =>
            SitesIndexedByLocation.TryGetValue(coord, out var s) ? s.NeighborSites().ConvertAll(n => n.Coord) : new List<Vector2f>();

        public List<Edge> VoronoiBoundaryForSite(Vector2f coord) =>
            SitesIndexedByLocation.TryGetValue(coord, out var s) ? new List<Edge>(s.Edges) : new List<Edge>();

        // Sides of the cells that lie on the plot rectangle, i.e. the clipped outline of the diagram.
        public List<List<Vector2f>> HullRegions() {
            var result = new List<List<Vector2f>>();
            foreach (var s in sites) {
                var cell = Cell(s.SiteIndex, PlotBounds, out _);
                if (cell.Exists(p => p.Label < 0)) result.Add(s.Region(PlotBounds));
            }
            return result;
        }

        public void Dispose() { sites.Clear(); SitesIndexedByLocation.Clear(); Edges.Clear(); }

        void Build(List<Vector2f> points) {
            sites.Clear(); SitesIndexedByLocation.Clear(); Edges.Clear();
            foreach (var p in points) {
                if (SitesIndexedByLocation.ContainsKey(p)) continue;
                var s = new Site(this, p, sites.Count);
                sites.Add(s);
                SitesIndexedByLocation[p] = s;
            }
            double diag = Math.Sqrt((double)PlotBounds.width * PlotBounds.width + (double)PlotBounds.height * PlotBounds.height);
            double eps = Math.Max(1e-9, diag * 1e-6);
            var snapped = new List<Vector2f>();
            Vector2f Snap(P p) {
                foreach (var q in snapped) if (Math.Abs(q.x - p.X) <= eps && Math.Abs(q.y - p.Y) <= eps) return q;
                var v = new Vector2f(p.X, p.Y);
                snapped.Add(v);
                return v;
            }
            var cells = new List<P>[sites.Count];
            for (int i = 0; i < sites.Count; i++) cells[i] = Cell(i, PlotBounds, out _);
            var seen = new HashSet<long>();
            for (int i = 0; i < sites.Count; i++) {
                var cell = cells[i];
                sites[i].region = cell.ConvertAll(p => Snap(p));
                for (int k = 0; k < cell.Count; k++) {
                    int j = cell[k].Label;
                    if (j < 0) continue;
                    long key = (long)Math.Min(i, j) * sites.Count + Math.Max(i, j);
                    var a = cell[k]; var b = cell[(k + 1) % cell.Count];
                    if (Math.Abs(a.X - b.X) <= eps && Math.Abs(a.Y - b.Y) <= eps) continue;
                    if (!seen.Add(key)) continue;
                    var e = new Edge(sites[Math.Min(i, j)], sites[Math.Max(i, j)], Snap(a), Snap(b));
                    if (e.ClippedEnds[LR.LEFT] == e.ClippedEnds[LR.RIGHT]) continue;
                    Edges.Add(e);
                    e.LeftSite.Edges.Add(e);
                    e.RightSite.Edges.Add(e);
                }
            }
        }

        // Counter-clockwise polygon of site i's cell; each point's Label names the site whose bisector runs
        // from that point to the next (-1: a side of the bounds).
        internal List<P> Cell(int i, Rectf r, out double area) {
            var poly = new List<P> {
                new P(r.x, r.y, -1), new P((double)r.x + r.width, r.y, -1),
                new P((double)r.x + r.width, (double)r.y + r.height, -1), new P(r.x, (double)r.y + r.height, -1)
            };
            double sx = sites[i].Coord.x, sy = sites[i].Coord.y;
            for (int j = 0; j < sites.Count && poly.Count > 0; j++) {
                if (j == i) continue;
                double ox = sites[j].Coord.x, oy = sites[j].Coord.y;
                double dx = ox - sx, dy = oy - sy, mx = (sx + ox) / 2, my = (sy + oy) / 2;
                double Side(P p) => (p.X - mx) * dx + (p.Y - my) * dy;
                var next = new List<P>(poly.Count + 1);
                for (int k = 0; k < poly.Count; k++) {
                    P a = poly[k], b = poly[(k + 1) % poly.Count];
                    double da = Side(a), db = Side(b);
                    if (da <= 0) {
                        next.Add(a);
                        if (db > 0) next.Add(Cut(a, b, da, db, j));
                    } else if (db <= 0) {
                        next.Add(Cut(a, b, da, db, a.Label));
                    }
                }
                poly = next;
            }
            area = 0;
            for (int k = 0; k < poly.Count; k++) {
                P a = poly[k], b = poly[(k + 1) % poly.Count];
                area += a.X * b.Y - b.X * a.Y;
            }
            area /= 2;
            return poly;
        }

        static P Cut(P a, P b, double da, double db, int label) {
            double t = da / (da - db);
            return new P(a.X + t * (b.X - a.X), a.Y + t * (b.Y - a.Y), label);
        }

        static Vector2f Centroid(List<P> poly, Vector2f fallback) {
            double a = 0, cx = 0, cy = 0;
            for (int k = 0; k < poly.Count; k++) {
                P p = poly[k], q = poly[(k + 1) % poly.Count];
                double c = p.X * q.Y - q.X * p.Y;
                a += c; cx += (p.X + q.X) * c; cy += (p.Y + q.Y) * c;
            }
            if (Math.Abs(a) < 1e-12) return fallback;
            return new Vector2f(cx / (3 * a), cy / (3 * a));
        }
    }
}
