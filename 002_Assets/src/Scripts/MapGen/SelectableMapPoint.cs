/*
 * Holds idle and highlighted textures for a map point; its methods do nothing.
 */
using UnityEngine;
using csDelaunay;
using UnityEngine.EventSystems;

public class SelectableMapPoint : MonoBehaviour
{

	public Texture2D idleTex;

	public Texture2D highlightedTex;

	void Start()
	{
	}

	void Update()
	{
	}
}
