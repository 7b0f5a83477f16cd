using UnityEngine;

// The icon of a point on the sector map (EncounterManager imports its members with "using static").
public class MapPointIcon : MonoBehaviour
{
    public WarmholeManager.MapPointType mapPointType;
    public SpriteRenderer spriteRenderer;
}
