/*
 * Attack card centred on the acting ship: it plays an explosion on every cell within distance 2,
 * damages every other attackable unit within that distance and records the shot. Its projection
 * highlights a radius-2 area around the hovered cell and lists projected damage for the units
 * there.
 */
using System.Collections.Generic;
using System.Linq;
using TbsFramework.Cells;
using TbsFramework.Units;
using UnityEngine;

public class EngineExhaust : Card
{
    
    
    [SerializeField]
    public GameObject secondaryExplosionEffect;
    
    // Start is called before the first frame update
    public override void Start()
    {
        base.Start();
        // Turns on the custom projection; this card supplies its own highlight area and damage dry
        // run below.
        CustomProjectionEnabled = true;
    }


    public override void cardAction()
    {
        base.cardAction();
        addHeatCost();
        foreach (var cell in cellGrid.Cells) {
            // The actor's own cell is skipped, so the explosions form a ring around the ship.
            if (targeting.actorUnit.Cell.GetDistance(cell) <= 2 && targeting.actorUnit.Cell != cell)
            {
                Instantiate(secondaryExplosionEffect,
                    new Vector3(cell.gameObject.transform.position.x, cell.gameObject.transform.position.y,
                        cell.gameObject.transform.position.z), Quaternion.identity);
            }

        }
        
        // ToArray takes a snapshot, so the loop is unaffected if a hit removes a unit from the
        // grid's list.
        foreach (var unit in this.cellGrid.GetAllAttackableUnitsWithPayload().ToArray())
        {
            if (unit != targeting.actorUnit && targeting.actorUnit.Cell.GetDistance(unit.Cell) <= 2)
            {
                unit.DefendHandler(targeting.actorUnit, getAttackDamage(), AttackType.OTHER);
            }

        }
        targeting.actorUnit.unitFiredThisTurn(AttackType.OTHER, this);


    }
    
    public override void upgradeCard()
    {
        base.upgradeCard();
        attackDamage += 3;

    }

    public override CardType getCardType()
    {
        return CardType.ATTACK;
    }

    public override CardRarity getCardRarity()
    {
        return CardRarity.COMMON;
    }

    public override CardFaction GetCardFaction()
    {
        return CardFaction.CANNON_WARRIORS;
    }

    public override List<ProjectionStats> GetAttackDamageDryRun(Unit actorUnit, Unit targetUnit, List<Cell> highlightCells)
    {
        var damage = getAttackDamage();
        List<ProjectionStats> projectionStatsList = new List<ProjectionStats>();
        foreach (var cell in highlightCells)
        {
            foreach (var unit in cell.GetCurrentUnits())
            {
                // Distance is measured from the actor's cell, not the highlight centre, so a
                // highlighted unit is listed only if it is within 2 of the actor.
                if (unit != actorUnit && actorUnit.Cell.GetDistance(unit.Cell) <= 2)
                {
                    projectionStatsList.Add(new ProjectionStats(damage, (BaseUnit)unit, 0, false));
                }
            }
        }

        return projectionStatsList;
    }

    public override List<Cell> getHighlightArea(Cell centerCell)
    {

        // An out-of-range or obstacle cell returns null and leaves any current projection running.
        if (!isInRangeCell(centerCell) || centerCell.IsObsticle)
        {
            return null;
        }
        
        targeting.StopProjection();
        var highlightedCells = new List<Cell>();
        highlightedCells.Add(centerCell);
            

        // The cast requires a hexagon cell. Radius 2 around the centre matches the damage
        // distance.
        var cells = ((Hexagon)centerCell).GetCellsInRadius(centerCell, cellGrid.Cells,2, false);
        
        highlightedCells.AddRange(cells);
        
        targeting.StartProjection(highlightedCells);
        return highlightedCells;

    }

}
