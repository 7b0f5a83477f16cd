/*
 * Serializable map state: a node list plus the player's node ID, which starts at 1.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class MapData 
{
	public List<Node> nodes;
	public int playerNodeID;

	public MapData(){
		nodes = new List<Node>();
		playerNodeID = 1;
	}
}
