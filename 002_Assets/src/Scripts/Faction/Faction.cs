using UnityEngine;

/// <summary>
/// Sits on each faction prefab of the FactionManager: which faction it is, its icon, and its
/// name and description (FactionManager fills these in from the localization tables).
/// </summary>
public class Faction : MonoBehaviour
{
    public Card.CardFaction faction;
    public Sprite sprite;
    public RuntimeAnimatorController animatedIcon;
    public string description;
    public new string name;
}
