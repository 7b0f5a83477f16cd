/*
 * Attack card that detonates every proximity mine on the grid. During targeting it highlights the
 * union of the neighbour cells of all mines and clears the highlight when targeting stops. On
 * play, each mine shows explosion effects on its neighbour cells and damages every attackable unit
 * standing there by effectTimes times the mine's damage. The mine then ends. GetBoardDryRun
 * projects the same damage without applying it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TbsFramework.Cells;
using TbsFramework.Grid;
using Unity.VisualScripting;
using UnityEngine;
using UnityEngine.UIElements;

public class SelfDestruct : Card
{
    public override void Start()
    {
        base.Start();
        // The targeting events are subscribed on Start so the preview highlight follows the
        // targeting state.
        targeting.OnTargetingStarted += OnTargetingStarted;
        targeting.OnTargetingStopped += OnTargetingStopped;
    }

    public override void cardAction()
    {
        base.cardAction();

        // The loop runs over an array copy of the mine list, not the live collection, while the
        // mines end inside it.
        foreach (ProximityMineUnit mine in cellGrid.GetMineUnits().ToArray())
        {
            // Only the neighbour cells are used, not the mine's own cell.
            List<Cell> cells = mine.unit.Cell.GetNeighbours(cellGrid.Cells);
            foreach (Cell cell in cells)
            {
                Instantiate(mine.explosionEffect, new Vector3(cell.gameObject.transform.position.x, cell.gameObject.transform.position.y, cell.gameObject.transform.position.z), Quaternion.identity);
            }

            foreach (TbsFramework.Units.Unit unit in cellGrid.GetAllAttackableUnitsWithPayload(false).ToArray())
            {
                if (cells.Contains(unit.Cell))
                {
                    // With effectTimes 2 and a mine damage of 4, each unit next to that mine takes
                    // 8. A unit next to two mines is hit once per mine.
                    unit.DefendHandler(targeting.actorUnit, effectTimes * mine.getDamage(), AttackType.OTHER, false);
                }
            }

            mine.endEffect();
        }
    }

    void OnTargetingStopped(object sender, System.EventArgs e)
    {
        // The area is cleared through the first cell with the whole grid, which requires Cells to
        // be non-empty.
        cellGrid.Cells[0].deHighlightArea(cellGrid.Cells);
    }

    void OnTargetingStarted(object sender, System.EventArgs e)
    {
        // A HashSet keeps cells shared by neighbouring mines from being listed twice.
        HashSet<Cell> aoeCells = new HashSet<Cell>();
        foreach (ProximityMineUnit mine in cellGrid.GetMineUnits())
        {
            var cell = mine.unit.Cell;
            aoeCells.AddRange(cell.GetNeighbours(cellGrid.Cells));
        }
        cellGrid.Cells[0].highlightArea(aoeCells.ToList());
    }

    /// <summary>
    /// The result holds one entry per mine and unit pair, each with zero shield gain. It uses the
    /// same neighbour and damage rule as cardAction.
    /// </summary>
    public override List<ProjectionStats> GetBoardDryRun()
    {
        var stats = new List<ProjectionStats>();

        foreach (ProximityMineUnit mine in cellGrid.GetMineUnits().ToArray())
        {
            List<Cell> cells = mine.unit.Cell.GetNeighbours(cellGrid.Cells);
            foreach (TbsFramework.Units.Unit unit in cellGrid.GetAllAttackableUnitsWithPayload(false).ToArray())
            {
                if (cells.Contains(unit.Cell))
                {
                    // Each attackable unit is cast to BaseUnit here, so a unit of any other type
                    // throws.
                    stats.Add(new ProjectionStats(effectTimes * mine.getDamage(), (BaseUnit)unit, 0, false));
                }
            }
        }

        return stats;
    }

    public override void upgradeCard()
    {
        base.upgradeCard();
        // The upgrade raises the damage multiplier by one.
        effectTimes++;
    }

    public override CardType getCardType()
    {
        return CardType.ATTACK;
    }

    public override CardRarity getCardRarity()
    {
        return CardRarity.RARE;
    }

    public override CardFaction GetCardFaction()
    {
        return CardFaction.ASTRO_MEGACORP;
    }
}
