/*
 * Self-targeting with a diagonal highlight pattern: the highlighted cells come from the origin
 * hexagon's diagonal cells, reaching as far as the card's effectTimes and taking fovTargeting into
 * account. The next-target cycling is the same as in TargetingSelf.
 */
using System.Collections.Generic;
using UnityEngine;
using TbsFramework.Cells;

/*
    This class handles targeting self with diagonal highlight cells
*/
public class TargetingSelfDiagonals : TargetingSelf
{
    public override List<Cell> getHighlightCells(Cell originCell)
    {
        // The origin cell is cast to Hexagon, so any other cell type throws here.
        return ((Hexagon)originCell).getDiagonalCells(originCell, cellGrid.Cells, card.effectTimes, fovTargeting);
    }

    public override GameObject getNextPossibleTarget()
    {
        if (possibleTargetUnits == null)
        {
            possibleTargetUnits = cellGrid.GetPlayerShipUnits();

            if(!friendlyOnly)
                possibleTargetUnits.AddRange(cellGrid.GetPlayerEnemyUnits());

            if (possibleTargetUnits.Count == 0)
                return null;
            
            targetsIndex = 0;
            return possibleTargetUnits[0].gameObject;

        }
        else
        {
            if (possibleTargetUnits.Count == 0)
                return null;
            
            targetsIndex = (targetsIndex + 1) % possibleTargetUnits.Count;
            return possibleTargetUnits[targetsIndex].gameObject;
        }
    }
}
