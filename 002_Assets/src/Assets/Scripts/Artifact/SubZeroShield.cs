/*
 * Listens to the owning unit's heat-lost event and, whenever its heat has fallen to 0 or below,
 * replenishes its shield from a base of 4. The unit must be a BaseUnit, because both the
 * subscription and the heat check cast to it.
 */
using System;
using TbsFramework.Units;
using UnityEngine;

public class SubZeroShield : ArtifactBase
{
    public override void Initialize()
    {
        base.Initialize();
        ((BaseUnit)unit).UnitHeatLost += UnitHeatLost;
    }

    private void OnDestroy()
    {
        if (unit != null)
        {
            ((BaseUnit)unit).UnitHeatLost -= UnitHeatLost;
        }
    }

    public void UnitHeatLost(object sender, EventArgs e)
    {
        if (!isActive())
        {
            return;
        }

        // Only heat loss raised by this artifact's own unit is handled.
        if ((Unit)sender != unit)
        {
            return;
        }

        if (((BaseUnit)unit).currentHeat <= 0)
        {
            logger.Info("Ship cooled down, replenish shield by 4");
            // The base 4 goes through getShieldGain, with this unit as both source and target,
            // before it is applied.
            var shieldToGain = getShieldGain(4, unit, unit);
            unit.replenishShield(shieldToGain);
        }

        popupName();
    }

    public override Card.CardFaction GetArtifactFaction()
    {
        return Card.CardFaction.COUNTER_HORROR;
    }

    public override Card.CardRarity getArtifactRarity()
    {
        return Card.CardRarity.COMMON;
    }
}
