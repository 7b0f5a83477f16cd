/*
 * A tech card that adds cooling-drone stacks to the targeted unit after charging heat and playing
 * the drone sound. An existing CoolingDroneTick is reused, so stacks accumulate. A new status is
 * created through the tick manager only when none is present.
 */
using TbsFramework.Cells;
using UnityEngine;

public class UAVICE : Card
{
    public override void Start()
    {
        base.Start();
    }
    public override void cardAction()
    {
        base.cardAction();
        addHeatCost();
        SoundEffectManager.instance.dronesAdded();

        // The tick is looked up among the target's children, so repeated plays add to the same
        // status instance.
        CoolingDroneTick tick = targeting.targetedUnit.gameObject.GetComponentInChildren<CoolingDroneTick>();
        if (tick == null)
        {

            tick = (CoolingDroneTick)tickManager.addStatus(targeting.targetedUnit, "coolingdronetick");
        }

        tick.addStack(statusStacks);


    }
    public override void applyDamage(object sender, System.EventArgs e)
    {
    }
    public override void upgradeCard()
    {
        base.upgradeCard();
        // Each upgrade adds 2 more cooling-drone stacks per play.
        statusStacks = statusStacks + 2;
    }

    public override CardType getCardType()
    {
        return CardType.TECH;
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
