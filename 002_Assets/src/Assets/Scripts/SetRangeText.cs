/*
 * Shows the attack range of a unit's selected ability on a TextMeshPro label every frame, and
 * blanks the label when the unit, its attack AI action or its selected ability was missing at
 * Start.
 */
using UnityEngine;
using TbsFramework.Units;
using TMPro;

public class SetRangeText : MonoBehaviour
{
    bool setValues = true;

    public Unit unit;
    public TextMeshPro text;

    // Start is called before the first frame update
    void Start()
    {

        if (unit == null || (unit != null && (unit._attackAIAction == null || unit._attackAIAction.selectedAbility == null)) )
        {
            setValues = false;
        }

    }

    // Update is called once per frame
    void Update()
    {
        if(!setValues)
        {
            text.text = "";
            return;
        }

      

        // Ranges of 40 or more show as an infinity sign, and zero shows as 0 whatever the bonus.
        // Any other range gets rangeBonus added and is floored at 1, so range 2 with bonus -3
        // shows 1.
        if (unit._attackAIAction.selectedAbility.AttackRange >= 40)
        {
           
            text.text = "∞";
        } else if(unit._attackAIAction.selectedAbility.AttackRange == 0)
        {
            text.text = "0";
        }
        else {
            text.text = Mathf.Max(unit._attackAIAction.selectedAbility.AttackRange + unit.rangeBonus,1) + "";
        }

        

    }
}
