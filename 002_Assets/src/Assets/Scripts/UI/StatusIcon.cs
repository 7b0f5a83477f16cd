using UnityEngine;

// the icon of a status effect in a unit's status panel (see BaseUnit.addStatusContainer)
public class StatusIcon : MonoBehaviour
{
    public BaseStatusEffect effect;
    public GameObject statusText;
}
