/*
 * When the artifact's unit gains heat and has no heat left to take, it removes all of the unit's
 * current heat and shows the artifact name. It is subscribed to the BaseUnit's UnitHeatGained
 * event in Initialize and unsubscribed in OnDestroy.
 */
using System;
using TbsFramework.Units;
using UnityEngine;

public class AutoRelease : ArtifactBase
{
    public override void Initialize()
    {
        base.Initialize();
        ((BaseUnit)this.unit).UnitHeatGained += this.UnitHeatGained;
    }

    private void OnDestroy()
    {
        if (this.unit != null)
            ((BaseUnit)this.unit).UnitHeatGained -= this.UnitHeatGained;
    }

    public void UnitHeatGained(object sender, EventArgs e)
    {
        if (!this.isActive())
            return;
        if ((Unit)sender != this.unit)
            return;
        BaseUnit baseUnit = (BaseUnit)this.unit;
        // Acts only when getRemainingHeat reports zero; the full currentHeat is then taken off in
        // one call.
        if (baseUnit.getRemainingHeat() != 0)
            return;
        logger.Info("Max heat reached, fully cool down.");
        int currentHeat = baseUnit.currentHeat;
        baseUnit.removeHeat(currentHeat);
        this.popupName();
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
