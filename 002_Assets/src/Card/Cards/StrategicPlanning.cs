/*
 * Adds an energy gain status that is not attached to any unit and sets its energyGain from
 * effectTimes. The cast assumes addStatus returns an EnergyGainTick for that name.
 */
using TbsFramework.Cells;
using TbsFramework.Units;
using UnityEngine;

public class StrategicPlanning : Card
{
    public override void Start()
    {
        base.Start();

    }

    public override void cardAction()
    {
        base.cardAction();
        SoundEffectManager.instance.genericBuff();
        var ticks = tickManager.addStatus(null, "energygaintick");
        ((EnergyGainTick)ticks).energyGain = effectTimes;
    }

    public override void upgradeCard()
    {
        base.upgradeCard();
        // Upgrading raises the energy gain by one.
        effectTimes++;
    }

    public override Card.CardType getCardType()
    {
        return Card.CardType.TECH;
    }

    public override Card.CardRarity getCardRarity()
    {
        return Card.CardRarity.RARE;
    }

    public override Card.CardFaction GetCardFaction()
    {
        return Card.CardFaction.COUNTER_HORROR;
    }
}
