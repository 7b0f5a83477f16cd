/*
 * Playing the card spends heat, plays a buff sound and adds effectTimes stacks of the melt-armor
 * status to the targeted unit. It reuses the status component already under that unit, or creates
 * one through the tick manager. Upgrading adds one stack per play.
 */
using TbsFramework.Cells;
using UnityEngine;

public class MeltArmor : Card
{
    public override void Start()
    {
        base.Start();
    }

    public override void cardAction()
    {
        base.cardAction();

        addHeatCost();

        SoundEffectManager.instance.genericBuff();

        var tickEffect = targeting.targetedUnit.gameObject.GetComponentInChildren<MeltArmorTick>();

        if (tickEffect == null)
        {
            tickEffect = (MeltArmorTick) tickManager.addStatus(targeting.targetedUnit, "meltarmortick");
        }

        tickEffect.addStack(effectTimes);
    }

    public override void upgradeCard()
    {
        base.upgradeCard();
        effectTimes += 1;
    }

    public override CardType getCardType()
    {
        return CardType.TECH;
    }

    public override CardRarity getCardRarity()
    {
        return CardRarity.RARE;
    }

    public override CardFaction GetCardFaction()
    {
        return CardFaction.CANNON_WARRIORS;
    }
}
