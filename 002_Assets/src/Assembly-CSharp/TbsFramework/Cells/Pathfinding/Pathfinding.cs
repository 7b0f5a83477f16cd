/*
 * Two interchangeable shortest-path searches over a weighted graph that the caller builds, mapping
 * each cell to its neighbours and step costs. DijkstraPathfinding expands everything reachable
 * from the origin and returns, for each reached cell, the chain of cells back to the origin; its
 * FindPath picks one entry from that result. AStarPathfinding searches toward a single
 * destination, ordered by cost so far plus each cell's GetDistance to the destination, and hands
 * findAllPaths over to Dijkstra. An unreachable destination yields an empty list from both.
 */
using System.Collections.Generic;
using System.Linq;

namespace TbsFramework.Cells.Pathfinding
{
    /// <summary>
    /// Shortest paths over the cells: edges map a cell to its traversable neighbours and the cost of stepping on each.
    /// A path runs from the destination (index 0) back to the first step after the origin; the origin is left out.
    /// </summary>
    public interface IPathfinding
    {
        List<Cell> FindPath(Dictionary<Cell, Dictionary<Cell, float>> edges, Cell originNode, Cell destinationNode);

        Dictionary<Cell, List<Cell>> findAllPaths(Dictionary<Cell, Dictionary<Cell, float>> edges, Cell originNode);
    }

    public class DijkstraPathfinding : IPathfinding
    {
        public Dictionary<Cell, List<Cell>> findAllPaths(Dictionary<Cell, Dictionary<Cell, float>> edges, Cell originNode)
        {
            // Holds the best cost found so far. Only the origin starts with a cost, so a cell
            // missing from dist has not been reached.
            var dist = new Dictionary<Cell, float> { [originNode] = 0 };
            var prev = new Dictionary<Cell, Cell>();
            var done = new HashSet<Cell>();
            // SortedSet drops elements that compare equal, so the insertion counter breaks ties on
            // cost. Without it, two cells queued at the same cost would collapse into one and one
            // of them would never be expanded.
            var frontier = new SortedSet<(float, int, Cell)>(Comparer<(float, int, Cell)>.Create((a, b) =>
                a.Item1 != b.Item1 ? a.Item1.CompareTo(b.Item1) : a.Item2.CompareTo(b.Item2)));
            int order = 0;
            frontier.Add((0, order++, originNode));
            while (frontier.Count > 0)
            {
                // A cell can sit in the frontier several times, with older, higher costs. done.Add
                // is false for every copy after the first, and those are skipped. A cell with no
                // entry in edges is reached but never expanded.
                var current = frontier.Min;
                frontier.Remove(current);
                var cell = current.Item3;
                if (!done.Add(cell) || !edges.ContainsKey(cell))
                {
                    continue;
                }
                foreach (var edge in edges[cell])
                {
                    // Example: O→A costs 1 and A→B costs 2, so B gets cost 3 and prev[B] = A,
                    // unless a cheaper route to B turns up later.
                    float cost = dist[cell] + edge.Value;
                    if (!dist.ContainsKey(edge.Key) || cost < dist[edge.Key])
                    {
                        dist[edge.Key] = cost;
                        prev[edge.Key] = cell;
                        frontier.Add((cost, order++, edge.Key));
                    }
                }
            }
            var paths = new Dictionary<Cell, List<Cell>>();
            // Only cells with a predecessor get a path, so the origin gets none. Each path is
            // built by walking prev back to the origin, giving the destination first and the first
            // step last. For O→A→B, paths[B] = [B, A].
            foreach (var cell in prev.Keys)
            {
                var path = new List<Cell>();
                var step = cell;
                while (step != originNode)
                {
                    path.Add(step);
                    step = prev[step];
                }
                paths[cell] = path;
            }
            return paths;
        }

        /// <summary>
        /// Runs the full search from the origin even though only one destination is needed.
        /// </summary>
        public List<Cell> FindPath(Dictionary<Cell, Dictionary<Cell, float>> edges, Cell originNode, Cell destinationNode)
        {
            var paths = findAllPaths(edges, originNode);
            return paths.ContainsKey(destinationNode) ? paths[destinationNode] : new List<Cell>();
        }
    }

    public class AStarPathfinding : IPathfinding
    {
        public List<Cell> FindPath(Dictionary<Cell, Dictionary<Cell, float>> edges, Cell originNode, Cell destinationNode)
        {
            // The open list is scanned in full on each step to pick the next cell.
            var open = new List<Cell> { originNode };
            var cameFrom = new Dictionary<Cell, Cell>();
            var cost = new Dictionary<Cell, float> { [originNode] = 0 };
            var closed = new HashSet<Cell>();
            while (open.Count > 0)
            {
                // Picks the open cell with the lowest cost so far plus GetDistance to the
                // destination; for Hexagon that is the hex step count, or int.MaxValue for a
                // non-hex cell. OrderBy is stable, so ties go to the cell added to open first.
                var current = open.OrderBy(c => cost[c] + c.GetDistance(destinationNode)).First();
                // The goal test happens when the destination is chosen from open, not when it is
                // first discovered, so the path follows cameFrom as it stands at that moment.
                if (current == destinationNode)
                {
                    var path = new List<Cell>();
                    var step = current;
                    while (step != originNode)
                    {
                        path.Add(step);
                        step = cameFrom[step];
                    }
                    return path;
                }
                open.Remove(current);
                closed.Add(current);
                if (!edges.ContainsKey(current))
                {
                    continue;
                }
                foreach (var edge in edges[current])
                {
                    // Closed cells are never reopened, even if a cheaper step to them appears
                    // later.
                    if (closed.Contains(edge.Key))
                    {
                        continue;
                    }
                    float newCost = cost[current] + edge.Value;
                    if (!cost.ContainsKey(edge.Key) || newCost < cost[edge.Key])
                    {
                        cost[edge.Key] = newCost;
                        cameFrom[edge.Key] = current;
                        if (!open.Contains(edge.Key))
                        {
                            open.Add(edge.Key);
                        }
                    }
                }
            }
            // Open ran out before the destination was chosen, so there is no route to it.
            return new List<Cell>();
        }

        /// <summary>
        /// All-paths search has no single target to steer toward, so the Dijkstra search is reused.
        /// </summary>
        public Dictionary<Cell, List<Cell>> findAllPaths(Dictionary<Cell, Dictionary<Cell, float>> edges, Cell originNode)
        {
            return new DijkstraPathfinding().findAllPaths(edges, originNode);
        }
    }
}
