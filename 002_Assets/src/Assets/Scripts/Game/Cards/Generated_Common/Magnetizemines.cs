/*
 * Tech card that pulls proximity mines toward the targeted unit. Every mine within 4 cells of that
 * unit's cell is told to move to it, and the highlight shows the same 4-cell radius around the
 * chosen cell.
 */
using System.Collections.Generic;
using System.Linq;
using TbsFramework.Cells;

public class Magnetizemines : Card
{
    public override void Start()
    {
        base.Start();
    }
    public override void cardAction()
    {
        base.cardAction();

        SoundEffectManager.instance.magnetizeMines();

        // Loops over an array copy, so the loop does not depend on the live mine collection while
        // mines move.
        foreach (ProximityMineUnit mine in cellGrid.GetMineUnits().ToArray())
        {
            // The limit is inclusive, so a mine exactly 4 cells away is pulled, and one 5 cells
            // away is not.
            if (mine.unit.Cell.GetDistance(targeting.targetedUnit.Cell) <= 4)
            {
                mine.moveToCell(targeting.targetedUnit.Cell);
            }
        }
    }

    public override void upgradeCard()
    {
        base.upgradeCard();
        energyCost -=1;
    }

    public override CardType getCardType()
    {
        return CardType.TECH;
    }

    public override CardRarity getCardRarity()
    {
        return CardRarity.RARE;
    }
    
    public override CardFaction GetCardFaction()
    {
        return CardFaction.ASTRO_MEGACORP;
    }

    public override List<Cell> getHighlightArea(Cell centerCell)
    {
        if (!isInRangeCell(centerCell) || centerCell.IsObsticle)
        {
            return null;
        }

        targeting.StopProjection();

        List<Cell> highlightCells = new List<Cell>();
        highlightCells.Add(centerCell);

        // The radius of 4 matches the distance test in cardAction, so the preview covers exactly
        // the mines that will move.
        List<Cell> cells = (centerCell as Hexagon).GetCellsInRadius(centerCell, cellGrid.Cells, 4, false);
        highlightCells.AddRange(cells);        

        targeting.StartProjection(highlightCells);

        return highlightCells;
    }
}
