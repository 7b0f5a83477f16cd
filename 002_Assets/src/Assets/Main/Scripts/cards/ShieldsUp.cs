/*
 * Defense card that works on every unit of the current player. Each unit has its shield
 * replenished and takes heatCost heat, and gets statusStacks stacks of a regenerating shield
 * status, created if missing. GetBoardDryRun projects each unit's shield gain with zero damage.
 */
using System;
using System.Collections.Generic;
using TbsFramework.Units;
using UnityEngine;

public class ShieldsUp : Card
{
    public override void Start()
    {
        base.Start();
    }

    public override void cardAction()
    {
        base.cardAction();

        foreach (BaseUnit activeUnit in gm.cellGridManager.GetCurrentPlayerUnitsWithPayload())
        {
            // targetedUnit is set to each unit before its shield gain is computed. After the loop
            // it is left on the last unit.
            targeting.targetedUnit = activeUnit;
            activeUnit.replenishShield(getShieldGain());
            // Heat is added per unit through addHeat, so with three units heatCost is applied
            // three times.
            activeUnit.addHeat(heatCost);

            RegenerateShieldTick tick = activeUnit.gameObject.GetComponentInChildren<RegenerateShieldTick>();

            // An existing tick is reused, so repeated plays add stacks to a single status.
            if (tick == null)
            {
                tick = (RegenerateShieldTick)tickManager.addStatus(activeUnit.GetComponent<Unit>(), "regenerateshieldtick");
            }

            tick.addStack(statusStacks);
        }
    }

    public override void applyDamage(object sender, EventArgs e)
    {
    }

    public override List<ProjectionStats> GetBoardDryRun()
    {
        var stats = new List<ProjectionStats>();
        foreach (BaseUnit activeUnit in gm.cellGridManager.GetCurrentPlayerUnitsWithPayload())
        {
            // Each projection uses getShieldGainDryRun for that unit, so it does not change
            // targetedUnit the way cardAction does.
            stats.Add(new ProjectionStats(0, activeUnit, getShieldGainDryRun(activeUnit), false));
        }
        return stats;
    }

    public override void upgradeCard()
    {
        base.upgradeCard();
        // The upgrade adds two stacks of the regeneration status.
        statusStacks += 2;
    }

    public override CardType getCardType()
    {
        return CardType.DEFENSE;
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
