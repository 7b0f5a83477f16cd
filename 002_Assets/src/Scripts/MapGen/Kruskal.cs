/*
 * Picks a spanning forest of Voronoi edges with union-find, treating endpoints that match to four
 * decimals as one vertex. Edges are taken in the order given, not sorted by length, and an edge is
 * kept only when it joins two separate components.
 */
using System.Collections.Generic;
using csDelaunay;
using UnityEngine;

public static class Kruskal
{
    public static List<Edge> MinimumSpanningTree(IEnumerable<Edge> edges)
    {
        // The F4 string keys let endpoints shared by neighbouring edges match despite tiny float
        // differences.
        string RoundVector(Vector2f v)
        {
            return v.x.ToString("F4") + "," + v.y.ToString("F4");
        }

        List<Edge> mstEdges = new List<Edge>();
        HashSet<string> vertices = new HashSet<string>();

        foreach (var edge in edges)
        {
            if (edge.ClippedEnds != null)
            {
                Vector2f start = edge.ClippedEnds[LR.LEFT];
                vertices.Add(RoundVector(start));

                Vector2f end = edge.ClippedEnds[LR.RIGHT];
                vertices.Add(RoundVector(end));
            }
        }

        Dictionary<string, string> parents = new Dictionary<string, string>();

        // Finds a vertex's root and points every visited entry straight at it, which is path
        // compression.
        string UnionFind(string x)
        {
            if (parents[x] != x)
            {
                parents[x] = UnionFind(parents[x]);
            }
            return parents[x];
        }

        // Initialize each point to its own component
        foreach (var vertex in vertices)
        {
            parents[vertex] = vertex;
        }

        foreach (var edge in edges)
        {
            if (edge.ClippedEnds != null)
            {
                string uRoot = UnionFind(RoundVector(edge.ClippedEnds[LR.LEFT]));
                string vRoot = UnionFind(RoundVector(edge.ClippedEnds[LR.RIGHT]));

                if (uRoot != vRoot)
                {
                    mstEdges.Add(edge);
                    parents[uRoot] = vRoot;
                }
            }
        }

        return mstEdges;
    }
}
