using System.Collections.Generic;
using System.Linq;
using TbsFramework.Units;
using UnityEngine;

/// <summary>
/// The order in which the enemy units will act this turn (the order the AI player plays them in), shown as
/// numbers over their intents in the tactical view.
/// </summary>
public class MovementFreedomUnitSelection : MonoBehaviour
{
    // the enemies that will act, first to last
    public List<Unit> selectOrder
    {
        get
        {
            if (ReferenceManager.instance.cellGrid == null)
            {
                return new List<Unit>();
            }
            return ReferenceManager.instance.cellGrid.GetPlayerEnemyUnits()
                .Where(u => u != null && u.currentArmor > 0 && !u.getIsDisabled())
                .ToList();
        }
    }

    private void OnEnable()
    {
        ReferenceManager.instance.unitSelection = this;
    }

    private void OnDisable()
    {
        if (ReferenceManager.instance.unitSelection == this)
        {
            ReferenceManager.instance.unitSelection = null;
        }
    }

    // 1 for the unit that acts first, -1 for a unit that will not act
    public int unitOrderNum(Unit unit)
    {
        int index = selectOrder.IndexOf(unit);
        return index == -1 ? -1 : index + 1;
    }
}
