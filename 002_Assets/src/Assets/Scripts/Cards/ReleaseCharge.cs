/*
 * Spends all ChargeTick stacks on the acting unit to blast every neighbouring cell. Each
 * attackable unit standing on one of those cells takes damage scaled by stacks times effectTimes.
 * The dry run projects the same figure for every non-actor unit in the highlighted cells. Stacks
 * are cleared after every play, even when there were none to spend.
 */
using System;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using TbsFramework.Cells;
using TbsFramework.Units;
using System.Collections.Generic;

public class ReleaseCharge : Card
{
    public GameObject explosionEffect;
    public override void Start()
    {
        base.Start();
        CustomProjectionEnabled = true;
    }
    public override void cardAction()
    {
        base.cardAction(); 
        // stacks stays 0 when the actor has no ChargeTick, and that skips the blast below.
        int stacks = 0;
        ChargeTick chargeTick = targeting.actorUnit.gameObject.GetComponentInChildren<ChargeTick>();
        if (chargeTick != null)
        {
            stacks = chargeTick.getStack();
        }
        // With zero stacks no explosion is spawned, no damage is dealt and no CHARGE fire event is
        // raised.
        if (stacks != 0)
        {
            List<Cell> cells = targeting.actorUnit.Cell.GetNeighbours(cellGrid.Cells);
            foreach (Cell cell in cells)
            {
                // One explosion effect is spawned at each neighbour cell's position, whether or
                // not a unit stands there.
                Instantiate(explosionEffect, new Vector3(cell.gameObject.transform.position.x, cell.gameObject.transform.position.y, cell.gameObject.transform.position.z), Quaternion.identity);
            }
            // Attackable units are cast to BaseUnit. Only those whose Cell is one of the actor's
            // neighbours are hit.
            BaseUnit[] enemyUnits = cellGrid.GetAllAttackableUnitsWithPayload().ConvertAll(u => (BaseUnit)u).ToArray();
            foreach (BaseUnit unit in enemyUnits)
            {
                if (cells.Contains(unit.Cell))
                {
                    // The multiplier is effectTimes * stacks. For example, effectTimes 2 with 3
                    // stacks passes 6 to getAttackDamage.
                    unit.DefendHandler(targeting.actorUnit, getAttackDamage(effectTimes * stacks), AttackType.OTHER);
                }
            }
            targeting.actorUnit.unitFiredThisTurn(AttackType.CHARGE, this);
        }
        if (chargeTick != null)
        {
            // Removing getStack() stacks empties the tick completely.
            chargeTick.removeStack(chargeTick.getStack());
        }
    }

    /// <summary>
    /// Reads stacks the same way cardAction does, but targets the cells passed in rather than the
    /// actor's neighbours. Every unit in them other than actorUnit gets the same projected damage,
    /// and with no ChargeTick the projection uses a multiplier of 0.
    /// </summary>
    public override List<ProjectionStats> GetAttackDamageDryRun(Unit actorUnit, Unit targetUnit, List<Cell> highlightCells)
    {
        int stacks = 0;
        ChargeTick chargeTick = actorUnit.gameObject.GetComponentInChildren<ChargeTick>();
        if (chargeTick != null)
        {
            stacks = chargeTick.getStack();
        }
        int projectedDamage = getAttackDamage(effectTimes * stacks);
        List<ProjectionStats> projections = new List<ProjectionStats>();
        foreach (Cell cell in highlightCells)
        {
            foreach (BaseUnit unit in cell.GetCurrentUnits())
            {
                if (unit != actorUnit)
                {
                    projections.Add(new ProjectionStats(projectedDamage, unit));
                }
            }
        }
        return projections;
    }
    
    public override void upgradeCard()
    {
        base.upgradeCard();
        // Raising effectTimes increases the damage gained per charge stack.
        effectTimes++;
    }
    public override Card.CardType getCardType()
    {
        return Card.CardType.ATTACK;
    }
    
    public override Card.CardRarity getCardRarity()
    {
        return Card.CardRarity.COMMON;
    }
    public override Card.CardFaction GetCardFaction()
    {
        return Card.CardFaction.STELLARIUM_UNION;
    }
}
