/*
 * Tech card that pulls every unit inside its highlight area toward the actor. The area is the
 * diagonal lines of cells from the actor's cell, effectTimes long, and upgrading extends it by 2.
 * Each unit other than the actor is pushed to whichever neighbour of the actor's cell is closest
 * to it.
 */
using TbsFramework.Cells;
using TbsFramework.Units;
using System.Collections.Generic;
using UnityEngine;

public class GravitationalPull : Card
{
    public override void Start() {         
		    base.Start();
	}


    public override void cardAction() {         
		    base.cardAction();
            this.addHeatCost();
            List<Cell> areaArray = targeting.getHighlightCells(targeting.actorUnit.Cell);
            List<Unit> units = new List<Unit>();
            // Units are gathered first and pushed afterwards, so moving one does not change which
            // units the area check selects.
            foreach (var item in cellGrid.GetAllUnitsWithPayload())
            {
                if (areaArray.Contains(item.Cell) && item != targeting.actorUnit) {
                    units.Add(item);
                }
            }

            foreach (var item in units)
            {
                // 10000 is a starting value larger than any distance compared. On a tie, the first
                // neighbour found is kept.
                int distance = 10000;
                Cell bestCell = null;
                foreach (var unitCell in targeting.actorUnit.Cell.GetNeighbours(cellGrid.Cells)) {
                    if (unitCell.GetDistance(item.Cell) < distance) {
                        distance = unitCell.GetDistance(item.Cell);
                        bestCell = unitCell;
                    }
                }
                item.pushToCell(bestCell, 0);
            }
	}

    public override void upgradeCard() {         
		    base.upgradeCard();
            effectTimes += 2;
	}

	public override CardType getCardType() {         return CardType.TECH;     }

	public override CardRarity getCardRarity() {         return CardRarity.COMMON;     }

	public override CardFaction GetCardFaction() {         return CardFaction.CANNON_WARRIORS;     }

    public override List<Cell> getHighlightArea(Cell centerCell) {
            if (!isInRangeCell(centerCell) || centerCell.IsObsticle)
            {
                return null;
            }
            
            return ((Hexagon)centerCell).getDiagonalCells(centerCell, cellGrid.Cells, effectTimes, true);
    }
}
