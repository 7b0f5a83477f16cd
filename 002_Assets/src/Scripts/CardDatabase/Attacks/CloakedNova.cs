/*
 * A two-mode area card. If the actor is stealthed when the card is played, it spawns effects on
 * the cells next to the actor and damages every attackable unit within distance one. Otherwise the
 * play only puts the actor into stealth. getHighlightArea redraws the custom projection around the
 * hovered cell, and GetAttackDamageDryRun lists predicted hits only for the stealthed mode. Damage
 * is dealt directly in cardAction, so applyDamage stays empty.
 */
using System.Collections.Generic;
using TbsFramework.Grid;
using UnityEngine;
using TbsFramework.Cells;
using System.Linq;
using TbsFramework.Units;

public class CloakedNova : Card
{
    public GameObject secondaryExplosionEffect;
    // Start is called before the first frame update
    public override void Start()
    {
        base.Start();
        // Turns on the custom projection path served by getHighlightArea and
        // GetAttackDamageDryRun.
        CustomProjectionEnabled = true;
    }

    public override void cardAction()
    {
        base.cardAction();
        addHeatCost();
        // Stealth is read at play time. With it the card explodes; without it the whole play goes
        // into entering stealth and deals no damage.
        if (targeting.actorUnit.stealthMode)
        {
            foreach (Cell cell in cellGrid.Cells)
            {
                // Distance one, excluding the actor's own cell, gives the ring of adjacent cells,
                // and each of them gets one effect instance.
                if (targeting.actorUnit.Cell.GetDistance(cell) <= 1 && targeting.actorUnit.Cell != cell)
                {
                    GameObject explosion = Instantiate(secondaryExplosionEffect, new Vector3(cell.gameObject.transform.position.x, cell.gameObject.transform.position.y, cell.gameObject.transform.position.z), Quaternion.identity);

                }
            }
            foreach (Unit unit in cellGrid.GetAllAttackableUnitsWithPayload().ToArray())
            {
                if(unit != targeting.actorUnit && targeting.actorUnit.Cell.GetDistance(unit.Cell) <= 1)
                {
                    unit.DefendHandler(targeting.actorUnit, getAttackDamage(), AttackType.OTHER, false);
                }
            }
            targeting.actorUnit.unitFiredThisTurn(AttackType.OTHER, this);
        }
        else
        {
            targeting.actorUnit.enterStealth();
        }
    }


    public override bool ConditionMet()
    {
        if (targeting == null) return false;

        BaseUnit actorUnit = targeting.actorUnit;
        if (actorUnit == null) return false;

        return actorUnit != null && actorUnit.stealthMode;
    }

    public override List<ProjectionStats> GetAttackDamageDryRun(Unit actorUnit, Unit targetUnit, List<Cell> highlightCells)
    {
        // Without stealth the card deals no damage, so the preview is an empty list rather than
        // null.
        if (!actorUnit.stealthMode)
        {
            return new List<ProjectionStats>();
        }
        int damage = getAttackDamage();
        List<ProjectionStats> projectionStats = new List<ProjectionStats>();
        foreach (Cell cell in highlightCells)
        {
            foreach (Unit other in cell.GetCurrentUnits())
            {
                // A unit counts only if it stands on a highlighted cell and is also adjacent to
                // the actor, matching the distance test in cardAction. A unit two cells away
                // inside the highlight gets no entry.
                if (other != actorUnit && actorUnit.Cell.GetDistance(other.Cell) <= 1)
                {
                    projectionStats.Add(new ProjectionStats(damage, (BaseUnit)other, 0));
                }
            }
        }
        return projectionStats;
    }
    public override List<Cell> getHighlightArea(Cell centerCell)
    {
        // Null means there is no valid area, which happens when the cell is out of range or is an
        // obstacle.
        if (!isInRangeCell(centerCell) || centerCell.IsObsticle)
        {
            return null;
        }

        // The running projection is stopped first and then restarted with the new area, so each
        // hover shows one fresh preview.
        targeting.StopProjection();
        List<Cell> highlightArea = new List<Cell>();
        highlightArea.Add(centerCell);
        // The cast requires a Hexagon. Radius one returns the neighbours, so the area is the
        // centre plus its ring of adjacent cells.
        List<TbsFramework.Cells.Cell> neighbourCells = ((Hexagon)centerCell).GetCellsInRadius(centerCell, cellGrid.Cells, 1, false);
        highlightArea.AddRange(neighbourCells);
        targeting.StartProjection(highlightArea);
        return highlightArea;
    }

    public override void applyDamage(object sender, System.EventArgs e)
    {
    }

    public override void upgradeCard()
    {
        base.upgradeCard();
        energyCost = 0;
        heatCost -= 1;
    }
    public override Card.CardType getCardType()
    {
        return CardType.ATTACK;
    }

    public override Card.CardRarity getCardRarity()
    {
        return CardRarity.COMMON;
    }

    public override Card.CardFaction GetCardFaction()
    {
        return CardFaction.STELLARIUM_UNION;
    }
}
