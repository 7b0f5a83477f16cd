/*
 * An area missile attack. On play it collects player 1's units within three hexes of the actor and
 * fires one missile at each, up to effectTimes. Each hit damages its target, spawns explosion
 * effects on the ring of surrounding cells and deals the same damage to every other attackable
 * unit within one hex. The dry-run and highlight methods preview this spread for targeting.
 */
using System.Collections.Generic;
using System.Linq;
using HighlightPlus2D;
using Michsky.UI.ModernUIPack;
using TbsFramework.Cells;
using TbsFramework.Gameplay;
using TbsFramework.Units;
using UnityEngine;

public class Onslaught : Card
{
    public GameObject secondaryExplosionEffect;
    private int missileDamage;
    public GameObject missilePrefab;
    // Start is called before the first frame update
    public override void Start()
    {
        base.Start();

        attackType = AttackType.MISSILE;
        CustomProjectionEnabled = true;
    }

    public override void applyDamage(object sender, System.EventArgs e)
    {

        Unit im = ((Missile) sender).targetUnit;
        Unit actor = ((Missile)sender).actorUnit;
        targeting.targetedUnit = (BaseUnit)im;
        im.DefendHandler(actor, getAttackDamage(), AttackType.MISSILE);

        foreach (Cell cell in cellGrid.Cells)
        {
            // Distance 1 with the centre excluded picks out the ring of cells adjacent to the
            // target.
            if (targeting.targetedUnit.Cell.GetDistance(cell) <= 1 && targeting.targetedUnit.Cell != cell)
            {
                Instantiate(
                    secondaryExplosionEffect,
                    new Vector3(
                        cell.gameObject.transform.position.x,
                        cell.gameObject.transform.position.y,
                        cell.gameObject.transform.position.z),
                    Quaternion.identity);
            }
        }

        // The splash deals the full getAttackDamage() to each other listed unit within one hex,
        // tagged OTHER rather than MISSILE.
        foreach (Unit unit in cellGrid.GetAllAttackableUnitsWithPayload().ToArray())
        {
            if (unit == targeting.targetedUnit)
                continue;

            if (targeting.targetedUnit.Cell.GetDistance(unit.Cell) <= 1)
            {
                unit.DefendHandler(actor, getAttackDamage(), AttackType.OTHER);
            }
        }
    }


    public override void cardAction()
    {
        base.cardAction();

        addHeatCost();

        var inRadiusEnemyUnitList = new List<Unit>();

        foreach (Unit unit in cellGrid.GetAllAttackableUnitsWithPayload().ToArray())
        {
            if (unit == targeting.actorUnit)
                continue;
            
            // Only player 1's units count as targets, and the actor itself is skipped.
            if(unit.PlayerNumber != 1)
                continue;

            if (targeting.actorUnit.Cell.GetDistance(unit.Cell) <= 3)
            {
                inRadiusEnemyUnitList.Add(unit);
            }
        }

        var totalFired = 0;
        // Missiles go to units in list order, one each; with effectTimes 2 and four units in
        // range, only the first two listed are hit.
        foreach (Unit actor in inRadiusEnemyUnitList)
        {
            if(totalFired == effectTimes)
                break;

            totalFired++;
            
            fireMissile(targeting.actorUnit, missilePrefab, (BaseUnit)actor);
        }
    }

    /// <summary>
    /// Builds one entry for each targeted unit, plus one for each unit on the cells within radius 1
    /// of it, all at the same damage. A unit near two targets therefore appears once per target.
    /// </summary>
    public override List<ProjectionStats> GetAttackDamageDryRun(Unit actorUnit, Unit targetUnit, List<Cell> highlightCells)
    {
        var damage = getAttackDamage();
        var projectionStats = new List<ProjectionStats>();
        var totalFired = 0;
        var inRadiusEnemyUnitList = new List<Unit>();

        foreach (Unit unit in cellGrid.GetAllAttackableUnitsWithPayload().ToArray())
        {
            if (unit == targeting.actorUnit)
                continue;
            
            if(unit.PlayerNumber != 1)
                continue;

            if (targeting.actorUnit.Cell.GetDistance(unit.Cell) <= 3)
            {
                inRadiusEnemyUnitList.Add(unit);
            }
        }

        foreach (Unit unit in inRadiusEnemyUnitList)
        {
            if(totalFired == effectTimes)
                break;

            totalFired++;
            projectionStats.Add(new ProjectionStats(damage, (BaseUnit)unit));
            foreach (Cell cell in ((Hexagon)unit.Cell).GetCellsInRadius(unit.Cell, cellGrid.Cells, 1, false)) // From cells
            {   
                foreach (var cellUnit in cell.GetCurrentUnits()){
                    projectionStats.Add(new ProjectionStats(damage, (BaseUnit)cellUnit));
                }
            }
        }

        return projectionStats;
    }
    /// <summary>
    /// Returns null when the centre is out of range or is an obstacle. Otherwise it restarts the
    /// targeting projection over the centre plus every cell within three hexes and returns those
    /// cells.
    /// </summary>
    public override List<Cell> getHighlightArea(Cell centerCell)
    {
        if (!isInRangeCell(centerCell) || centerCell.IsObsticle)
        {
            return null;
        }

        targeting.StopProjection();
        var areaCells = new List<Cell>();

        areaCells.Add(centerCell);
        
        List<Cell> cellsInRadius = ((Hexagon)centerCell).GetCellsInRadius(centerCell, cellGrid.Cells, 3, false);
        
        areaCells.AddRange(cellsInRadius);
        
        targeting.StartProjection(areaCells);
        
        return areaCells;
    }

    public override void upgradeCard()
    {
        base.upgradeCard();
        attackDamage += 1;
    }

    public override CardType getCardType()
    {
        return CardType.ATTACK;
    }

    public override CardRarity getCardRarity()
    {
        return CardRarity.EPIC;
    }

    public override CardFaction GetCardFaction()
    {
        return CardFaction.COUNTER_HORROR;
    }
}
