/*
 * Area attack centred on the acting ship. Every ship on an adjacent cell gets an explosion effect
 * and is pushed away effectTimes cells. About one second later applyLockons adds lock-on stacks to
 * each ship whose push succeeded. collidedUnits carries that list from cardAction to the delayed
 * call and is replaced on every play. getHighlightArea previews the target cell plus its ring of
 * neighbours.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;
using TbsFramework.Cells;
using TbsFramework.Units;


public class LockOnScatterblast : Card
{
    public GameObject secondaryExplosionEffect;

    /// <summary>
    /// Ships whose push worked during the current play, read by applyLockons after the delay.
    /// </summary>
    private List<Unit> collidedUnits;

    public override void Start()
    {
        base.Start();

        if (gm != null)
        {
        }
    }

    public override void cardAction()
    {
        base.cardAction();

        addHeatCost();

        collidedUnits = new List<Unit>();

        Cell sourceCell = targeting.actorUnit.Cell;

        Unit[] surroundingUnits = gm.cellGridManager.GetAllUnitsWithPayload().ToArray();

        // Only cells exactly 1 away count, so the actor's own cell (distance 0) and anything
        // farther out are skipped.
        foreach (Unit unit in surroundingUnits)
        {
            //modify each unit
            if (unit.Cell.GetDistance(sourceCell) == 1)
            {
                GameObject laser = Instantiate(secondaryExplosionEffect,
                    new Vector3(unit.gameObject.transform.position.x, unit.gameObject.transform.position.y, unit.gameObject.transform.position.z),
                    Quaternion.identity
                );

                // Direction from the actor's hexagon toward the adjacent ship, so the push sends
                // the ship outward.
                Vector3 direction = ((sourceCell as Hexagon).GetDirection(unit.Cell));

                // Passes the offset from the ship back to the actor's cell, and effectTimes as the
                // push strength. Only pushes that return true earn lock-on stacks.
                if(unit.pushToCell(direction, sourceCell.transform.position - unit.Cell.transform.position, effectTimes))
                {
                    //only do this if the push was successful
                    collidedUnits.Add(unit);
                }
            }

        }

        // Invoke looks the method up by name as a string, so renaming applyLockons stops the
        // delayed call. The one-second delay gives the pushes time to play out.
        Invoke("applyLockons", 1);
    }

    void applyLockons()
    {
        foreach (Unit unit in collidedUnits)
        {
            // Unity's == reports true for destroyed objects, so ships destroyed during the delay
            // are skipped, along with ships whose armor has reached zero.
            if (unit == null || unit.currentArmor <= 0) { 
                continue;
            }
            // An existing lock-on status is reused, so stacks add up and no duplicate is created.
            LockOnTick tick = unit.gameObject.GetComponentInChildren<LockOnTick>();

            if (tick == null)
            {
                tick = (LockOnTick)tickManager.addStatus(unit, "lockontick");
            }

            tick.addStack(statusStacks);
        }
    }

    public override void applyDamage(object sender, EventArgs e)
    {
    }

    public override void upgradeCard()
    {
        base.upgradeCard();
        statusStacks += 2;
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
        return CardFaction.VANGUARD;
    }

    public override List<Cell> getHighlightArea(Cell centerCell)
    {
        // Returns null, which means no highlight, when the cell is out of the card's range or is
        // an obstacle.
        if(!isInRangeCell(centerCell) || centerCell.IsObsticle)
        {
            return null;
        }

        // The old projection is stopped first, so moving the cursor does not leave stale
        // highlighted cells.
        targeting.StopProjection();

        List<Cell> highlightCells = new List<Cell>();
        highlightCells.Add(centerCell);

        // Radius 1 adds the six neighbouring cells to the centre cell already in the list.
        List<Cell> cells = (centerCell as Hexagon).GetCellsInRadius(centerCell, cellGrid.Cells, 1, false);
        highlightCells.AddRange(cells);
        targeting.StartProjection(highlightCells);

        return highlightCells;
    }
}
