/*
 * A status card that costs the player one energy each time it is drawn and plays a trigger sound.
 * Playing it only runs the base play and adds heat.
 */
using System;
using TbsFramework.Cells;
using TbsFramework.Units;
using UnityEngine;

public class Stress : Card
{

    public override void Start()
    {
        base.Start();
    }

    public override void onCardDrawn()
    {
        SoundEffectManager.instance.curseCardTrigger();
        // The energy is taken before the base draw handling runs.
        gm.deductEnergy(1);
        base.onCardDrawn();
    }

    public override void cardAction()
    {
        base.cardAction();
        addHeatCost();
    }

    public override void applyDamage(System.Object sender, EventArgs e)
    {
    }

    public override void upgradeCard()
    {
        // Upgrading changes nothing beyond the base card's upgrade.
        base.upgradeCard();
    }

    public override Card.CardType getCardType()
    {
        return Card.CardType.STATUS;
    }

    public override Card.CardRarity getCardRarity()
    {
        return Card.CardRarity.COMMON;
    }

    public override Card.CardFaction GetCardFaction()
    {
        return Card.CardFaction.JINXED;
    }
}
