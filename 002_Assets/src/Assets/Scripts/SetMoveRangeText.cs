/*
 * Every frame, writes the unit's current movement points into the linked TextMeshPro label.
 */
using TMPro;
using UnityEngine;



public class SetMoveRangeText : MonoBehaviour
{
    public TbsFramework.Units.Unit unit;
    public TextMeshPro text;
    void Start()
    {
        
    }

    
    void Update()
    {
        text.text = unit.getMovementPoints().ToString();
    }
}
