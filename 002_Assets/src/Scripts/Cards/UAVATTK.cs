/*
 * A tech card that adds attack-drone stacks to the targeted unit after charging heat and playing
 * the drone sound. An existing AttackDroneTick is reused, so stacks accumulate. A new status is
 * created through the tick manager only when none is present.
 */
using TbsFramework.Cells;
using UnityEngine;

public class UAVATTK : Card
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
        AttackDroneTick tick = targeting.targetedUnit.gameObject.GetComponentInChildren<AttackDroneTick>();
        if (tick == null)
        {

            tick = (AttackDroneTick)tickManager.addStatus(targeting.targetedUnit, "attackdronetick");


        }

        tick.addStack(statusStacks);


    }
    public override void applyDamage(object sender, System.EventArgs e)
    {
    }
    public override void upgradeCard()
    {
        base.upgradeCard();
        // Each upgrade adds 2 more drone stacks per play.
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
