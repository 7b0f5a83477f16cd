/*
 * A tech card that charges heat, plays a buff sound and adds a void-charge status through the tick
 * manager. The status is created with no unit attached.
 */
using TbsFramework.Cells;
using UnityEngine;

public class VoidCharge : Card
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

        // A null unit is passed to addStatus, so this status is not tied to a specific unit.
        VoidChargeTick tick = (VoidChargeTick)tickManager.addStatus(null, "voidchargetick");

    }
    public override void applyDamage(object sender, System.EventArgs e)
    {
    }
    public override void upgradeCard()
    {
        base.upgradeCard();
        // Upgrading makes the card cost no energy.
        energyCost = 0;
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
        return CardFaction.COUNTER_HORROR;
    }
}
