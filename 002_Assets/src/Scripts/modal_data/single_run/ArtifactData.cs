/*
 * Serializable artifact state: its name plus flags for each way it can leave play.
 */
using UnityEngine;

[System.Serializable]
public class ArtifactData 
{
	public string artifcatName;
	public bool destroyed;
	public bool removed;
	public bool consumed;
	public bool unremovable;
}
