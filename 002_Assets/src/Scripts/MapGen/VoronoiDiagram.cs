/*
 * Turns a Voronoi diagram into a graph of Node objects for the map. Random seed points fill the
 * background's renderer bounds. Edge endpoints inside the mapbackground bounds become nodes,
 * deduplicated by approximate position, and each clipped edge whose two ends are both nodes links
 * them both ways. Nodes closer than 0.2 units are merged, and nodes with fewer than three links
 * get extra links to their nearest unlinked node. Each CreateMap call rebuilds and returns nodes.
 */
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using csDelaunay;

public class VoronoiDiagram : MonoBehaviour
{
	public GameObject background;
	public GameObject mapbackground;

	/// <summary>
	/// Number of random seed points; CreateMap overwrites it.
	/// </summary>
	private int polygonNumber = 200;
	private Dictionary<Vector2f, Site> sites;
	private List<Edge> edges;
	public List<Node> nodes = new List<Node>();
	private Vector3 topRightCorner;
	private Vector3 topLeftCorner;
	private Vector3 bottomRightCorner;
	private Vector3 bottomLeftCorner;

	public List<Node> CreateMap(int polyNum)
	{
		this.polygonNumber = polyNum;

		this.nodes = new List<Node>();

		// corners returns topRight, topLeft, bottomRight, bottomLeft in that order. background
		// sets the area for points and the Voronoi rectangle, and mapbackground sets the bounds a
		// node must lie in.
		List<Vector3> corner = new List<Vector3>();
		corner = corners(background);
		List<Vector3> bounds = new List<Vector3>();
		bounds = corners(mapbackground);
		topRightCorner = corner[0];
		topLeftCorner = corner[1];
		bottomRightCorner = corner[2];
		bottomLeftCorner = corner[3];

		//points to draw fortunes from
		List<Vector2f> points = CreateRandomPoint();

		//make map
		float width = background.GetComponent<Renderer>().bounds.size.x;
		float height = background.GetComponent<Renderer>().bounds.size.y;
		// Rectf takes the bottom-left origin plus width and height, so the plot rectangle matches
		// the background's renderer bounds.
		Rectf bounding = new Rectf(bottomLeftCorner.x, bottomLeftCorner.y, width, height);
		var voronoi = new Voronoi(points, bounding, 4);
		sites = voronoi.SitesIndexedByLocation;
		edges = voronoi.Edges;

		foreach (Edge edge in edges)
		{

			// An edge creates nodes only when both clipped ends lie inside mapbackground, so edges
			// crossing the border add no nodes.
			if (edge.ClippedEnds != null && checkInBounds(edge.ClippedEnds[LR.LEFT], bounds) && checkInBounds(edge.ClippedEnds[LR.RIGHT], bounds))
			{
				addNode(edge.ClippedEnds[LR.LEFT]);
				addNode(edge.ClippedEnds[LR.RIGHT]);
			}
		}

		List<Edge> spanningTree = Kruskal.MinimumSpanningTree(edges);

		//make safe points
		List<Edge> safePoints = new List<Edge>();

		foreach (Edge edge in edges)
		{
			if (edge.ClippedEnds != null && !edgeExistsInList(edge, spanningTree))
			{
				Random.Range(1, 10);
			}
		}

		foreach (Edge edge in safePoints)
		{
			edges.Remove(edge);
		}

		List<Edge> finalEdges = edges;

		//make connections between points

		foreach (Edge edge in finalEdges)
		{
			if (edge.ClippedEnds != null)
			{
				Node node1 = findNodeByLocation(edge.ClippedEnds[LR.LEFT]);
				Node node2 = findNodeByLocation(edge.ClippedEnds[LR.RIGHT]);
				// findNodeByLocation returns null for ends that were never added as nodes, so such
				// edges create no links.
				if (node1 != null && node2 != null)
				{
					node1.addNeighbour(node2);
					node2.addNeighbour(node1);
				}
			}
		}

		//merge near points

		List<Node> nodesToDelete = new List<Node>();

		// Each surviving node absorbs its nearest surviving neighbour if that neighbour is under
		// 0.2 units away. Removal waits until after the loop because changing nodes inside foreach
		// would throw.
		foreach (Node node in nodes)
		{
			if (node.markedForDeletion)
			{
				continue;
			}

			float dist = float.MaxValue;
			Node nearestNeighbour = null;
			foreach(Node node2 in nodes)
            {
				if (node.id != node2.id && !node2.markedForDeletion)
                {
					float tempDist = Vector2.Distance(new Vector2(node.x, node.y), new Vector2(node2.x, node2.y));
					if (tempDist < dist)
                    {
						dist = tempDist;
						nearestNeighbour = node2;
                    }
                }
            }

			if(dist < 0.2f)
            {
				mergeNodes(node, nearestNeighbour);
				nodesToDelete.Add(nearestNeighbour);
				nearestNeighbour.markedForDeletion = true;
			}
		}

		foreach (Node node in nodesToDelete)
		{
			nodes.Remove(node);
		}

		// Nodes with 0 or 1 links always get a new link. Nodes with exactly 2 links get one when
		// Random.Range(1, 10), which yields 1 to 9, exceeds 2, so 7 times in 9.
		foreach (Node node in nodes)
		{
			if (node.connectedPoints.Count() < 3)
			{
				//unfair shortcut
				int randValue = Random.Range(1, 10);
				if (node.connectedPoints.Count() < 2 || randValue > 2)
				{
					float dist = float.MaxValue;
					Node nearestNeighbour = null;
					foreach (Node otherNode in nodes)
					{
						if (node.id != otherNode.id && !node.connectedPoints.Contains(otherNode.id))
						{
							// Squared distance keeps the same nearest node as true distance
							// without a square root.
							float distBtwn = Vector2f.DistanceSquare(new Vector2f(node.x, node.y), new Vector2f(otherNode.x, otherNode.y));

							if (distBtwn < dist)
							{
								dist = distBtwn;
								nearestNeighbour = otherNode;
							}
						}
					}

					node.addNeighbour(nearestNeighbour);
					nearestNeighbour.addNeighbour(node);
				}
			}
		}

		return nodes;
	}

	/// <summary>
	/// Matches only edges with the same left and right ends; an edge stored with its ends reversed
	/// does not match.
	/// </summary>
	private bool edgeExistsInList(Edge edge, List<Edge> edges)
	{
		foreach (Edge next in edges)
		{
			if (next.ClippedEnds != null && Mathf.Approximately(next.ClippedEnds[LR.LEFT].x, edge.ClippedEnds[LR.LEFT].x) && Mathf.Approximately(next.ClippedEnds[LR.LEFT].y, edge.ClippedEnds[LR.LEFT].y) && Mathf.Approximately(next.ClippedEnds[LR.RIGHT].x, edge.ClippedEnds[LR.RIGHT].x) && Mathf.Approximately(next.ClippedEnds[LR.RIGHT].y, edge.ClippedEnds[LR.RIGHT].y))
			{
				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// Returns the first node at approximately loc, or null if there is none.
	/// </summary>
	private Node findNodeByLocation(Vector2f loc)
	{
		List<Node> list = nodes.Where(item => Mathf.Approximately(item.x, loc.x) && Mathf.Approximately(item.y, loc.y)).ToList();

		Node a = null;

		if (list.Count() > 0)
		{
			a = list[0];
		}

		return a;
	}

	private void mergeNodes(Node node, Node node2)
	{
		// Copies node2's neighbour IDs onto node, then passes both IDs to replaceNeighbourID on
		// every node.
		Node toBeMerged = findNodeByID(node.id);

		foreach (int neighbourID in node2.connectedPoints)
		{
			toBeMerged.addNeighbour(neighbourID);
		}

		foreach (Node otherNode in nodes)
		{
			otherNode.replaceNeighbourID(node.id, node2.id);
		}
	}

	private Node findNodeByID(int id)
	{
		return nodes.Find(item => item.id == id);
	}

	/// <summary>
	/// bounds follows corners() order: [0] gives the maximum x and y, [1] the minimum x and [3] the
	/// minimum y. Points exactly on a border count as inside.
	/// </summary>
	private bool checkInBounds(Vector2f point, List<Vector3> bounds)
	{
		if (point.x > bounds[0].x || point.x < bounds[1].x) //xbounds
		{
			return false;
		}

		if (point.y > bounds[0].y || point.y < bounds[3].y) //ybounds
		{
			return false;
		}

		return true;
	}

	/// <summary>
	/// New nodes get id nodes.Count + 1, so ids start at 1. A location that already has a node is
	/// skipped.
	/// </summary>
	private void addNode(Vector2f loc)
	{
		Node node = nodes.Find(item => Mathf.Approximately(item.x, loc.x) && Mathf.Approximately(item.y, loc.y));

		if (node == null)
		{
			node = new Node(loc, nodes.Count + 1);
			nodes.Add(node);
		}
	}

	private List<Vector3> corners(GameObject go)
	{
		// Assumes the object is centred on its position: at (0,0) with a 10 by 6 renderer,
		// topRight is (5,3) and bottomLeft is (-5,-3).
		float width = go.GetComponent<Renderer>().bounds.size.x;
		float height = go.GetComponent<Renderer>().bounds.size.y;
		Vector3 topRight = go.transform.position;
		Vector3 topLeft = go.transform.position;
		Vector3 bottomRight = go.transform.position;
		Vector3 bottomLeft = go.transform.position;

		topRight.x += width / 2; topRight.y += height / 2;
		topLeft.x -= width / 2; topLeft.y += height / 2;
		bottomRight.x += width / 2; bottomRight.y -= height / 2;
		bottomLeft.x -= width / 2; bottomLeft.y -= height / 2;

		List<Vector3> corners = new List<Vector3>();
		corners.Add(topRight);
		corners.Add(topLeft);
		corners.Add(bottomRight);
		corners.Add(bottomLeft);

		return corners;
	}

	// Create some random points for generate voronoi diag.
	private List<Vector2f> CreateRandomPoint()
	{
		// Uses UnityEngine.Random, so the seed points differ from call to call unless that
		// generator is seeded.
		List<Vector2f> points = new List<Vector2f>();
		for (int i = 0; i < polygonNumber; i++)
		{
			points.Add(new Vector2f(Random.Range(topLeftCorner.x, topRightCorner.x), Random.Range(bottomRightCorner.y, topRightCorner.y)));
		}
		return points;
	}
}
