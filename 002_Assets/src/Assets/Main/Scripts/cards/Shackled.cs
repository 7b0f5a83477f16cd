/*
 * Curse card that, when drawn, plays the curse sound and takes one movement point from every
 * player ship before the base draw logic runs; playing it only adds heat.
 */
using System;
using TbsFramework.Units;
using UnityEngine;

public class Shackled : Card
{
    public override void Start()
    {
        base.Start();
    }

    public override void cardAction()
    {
        base.cardAction();

        addHeatCost();
    }

    public override void onCardDrawn()
    {
        SoundEffectManager.instance.curseCardTrigger();
        foreach (Unit unit in gm.cellGridManager.GetPlayerShipUnits())
        {
            // Each ship gets minus one movement point per draw, so drawing the card twice costs
            // each ship two.
            unit.addMovementPoints(-1);
        }
        base.onCardDrawn();
    }

    public override void applyDamage(object sender, EventArgs e)
    {
    }

    public override void upgradeCard()
    {
        base.upgradeCard();
    }

    public override CardType getCardType()
    {
        return CardType.CURSE;
    }

    public override CardRarity getCardRarity()
    {
        return CardRarity.COMMON;
    }

    public override CardFaction GetCardFaction()
    {
        return CardFaction.JINXED;
    }
}
