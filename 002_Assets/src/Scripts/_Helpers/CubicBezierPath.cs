using UnityEngine;

// a smooth path through the given points: one cubic Bezier segment between each two points, its control
// points taken from the neighbouring points (Catmull-Rom tangents)
public class CubicBezierPath
{
    private readonly Vector3[] points;

    public CubicBezierPath(Vector3[] points)
    {
        this.points = points;
    }

    // the point at t along the whole path, t from 0 (first point) to 1 (last point)
    public Vector3 GetPointNorm(float t)
    {
        int segments = points.Length - 1;
        if (segments < 1)
        {
            return points.Length == 1 ? points[0] : Vector3.zero;
        }
        float position = Mathf.Clamp01(t) * segments;
        int i = Mathf.Min((int)position, segments - 1);
        float u = position - i;

        Vector3 p0 = points[i];
        Vector3 p3 = points[i + 1];
        Vector3 p1 = p0 + (p3 - points[Mathf.Max(i - 1, 0)]) / 6f;
        Vector3 p2 = p3 - (points[Mathf.Min(i + 2, segments)] - p0) / 6f;

        float v = 1f - u;
        return v * v * v * p0 + 3f * v * v * u * p1 + 3f * v * u * u * p2 + u * u * u * p3;
    }
}
