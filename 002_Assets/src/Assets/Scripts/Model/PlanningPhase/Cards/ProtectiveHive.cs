/*
 * Defense card that restores shield on the targeted unit and, when that unit has no drones, adds
 * shield drone stacks through a ShieldDroneTick status. ConditionMet allows play only when a unit
 * is targeted and that unit has no drones. Upgrading adds 4 to shieldValue.
 */
using UnityEngine;
using TbsFramework.Cells;

public class ProtectiveHive : Card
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

        targeting.targetedUnit.replenishShield(getShieldGain());

        
        if(DroneHelper.ShipHasDrones(targeting.targetedUnit) == false)
        {
            SoundEffectManager.instance.dronesAdded();

            // An existing ShieldDroneTick under the unit is reused, so new stacks add to that
            // status instead of creating a second one.
            ShieldDroneTick tick = targeting.targetedUnit.gameObject.GetComponentInChildren<ShieldDroneTick>();

            if(tick == null)
            {
                tick = (ShieldDroneTick)tickManager.addStatus(targeting.targetedUnit, "shielddronetick");
            }

            tick.addStack(statusStacks);
            
        }



    }

    public override bool ConditionMet()
    {

        if(targeting == null)
        {
            return false;

        }

        if(targeting.targetedUnit == null)
        {
            return false;

        }

        // A unit that already has drones cannot be targeted, which keeps the drone branch in
        // cardAction reachable.
        if (DroneHelper.ShipHasDrones(targeting.targetedUnit))
        {
            return false;

        }

        return true;
    }

    public override void applyDamage(object sender, System.EventArgs e)
    {

    }

    public override void upgradeCard()
    {
        base.upgradeCard();
        shieldValue += 4;
      
    }

    public override CardType getCardType()
    {
        return CardType.DEFENSE;
    }

    public override CardRarity getCardRarity()
    {
        return CardRarity.COMMON;
    }

    public override CardFaction GetCardFaction()
    {
        return CardFaction.EXPEDITIONARIES;
    }

}
