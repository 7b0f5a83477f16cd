/*
 * Stores one serializable graph node: an id, a position, the ids of connected nodes, and fields
 * for deletion marking, visits, the player's node, type and corruption.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TbsFramework.Cells;
using Newtonsoft.Json;

[System.Serializable]
public class Node
{
    public int id;
    public List<int> connectedPoints = new List<int>();
    public float x;

    public float y;

    public bool markedForDeletion = false;

    public bool visited = false;

    public bool isPlayerNode = false;

    public int nodeType = -1;

    public int corruption = 1;
    

    public Node(Vector2f location, int id)
    {
        x = location.x;
        y = location.y;
        this.id = id;
    }

    public void addNeighbour(Node n)
    {
        // Linking a node to itself throws, while the int overload ignores its own id silently;
        // both skip duplicates.
        if (n.id == this.id)
        {
            throw new Exception();
        }
        if (!connectedPoints.Contains(n.id))
        {
            connectedPoints.Add(n.id);
        }
    }

    public void addNeighbour(int n)
    {
        if (n == this.id)
        {
            return;
        }
        if (!connectedPoints.Contains(n))
        {
            connectedPoints.Add(n);
        }
    }

    public void replaceNeighbourID(int newID, int oldID)
    {
        // Acts only when oldID is linked. Going through addNeighbour drops newID if it is this
        // node's id or already present: [2,5] with 5 replaced by 2 becomes [2].
        if (connectedPoints.Contains(oldID))
        {
            connectedPoints.Remove(oldID);
            addNeighbour(newID);
        }
    }
}
