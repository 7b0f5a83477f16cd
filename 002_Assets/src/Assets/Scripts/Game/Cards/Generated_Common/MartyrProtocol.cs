/*
 * Tech card that swaps every drone on the targeted ship for explosive drone stacks. It counts the
 * drones, removes them all, and adds the same number of stacks to the ship's ExplosiveDroneTick,
 * creating that status when the ship has none.
 */
using System;
using DG.Tweening;

public class MartyrProtocol : Card
{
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

        int numDrones = DroneHelper.GetNumberOfDronesOnShip(targeting.targetedUnit);
        // With no drones, only the heat cost is paid: no sound, no removal, no status.
        if (numDrones >0)
        {
            SoundEffectManager.instance.genericBuff();
            DroneHelper.RemoveAllDronesOnShip(targeting.targetedUnit);

            ExplosiveDroneTick tick = targeting.targetedUnit.gameObject.GetComponentInChildren<ExplosiveDroneTick>();

            if (tick == null)
            {
                tick = (ExplosiveDroneTick)tickManager.addStatus(targeting.targetedUnit, "explosivedronetick");
            }

            // One stack per drone removed, so a ship with 3 drones gains 3 explosive stacks.
            tick.addStack(numDrones);
        }
    }

    public override void applyDamage(object sender, EventArgs e)
    {
    }

    public override void upgradeCard()
    {
        base.upgradeCard();
        // The upgrade sets the cost to exactly 1; it does not lower it by one.
        energyCost = 1;
    }

    public override CardType getCardType()
    {
        return CardType.TECH;
    }

    public override CardRarity getCardRarity()
    {
        return CardRarity.EPIC;
    }
    
    public override CardFaction GetCardFaction()
    {
        return CardFaction.EXPEDITIONARIES;
    }
}
