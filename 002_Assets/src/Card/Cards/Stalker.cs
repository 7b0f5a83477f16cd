/*
 * Draws effectTimes cards carrying the Stealth keyword from the deck to the hand, adds heat, then
 * puts the acting unit into stealth.
 */
using System;
using TbsFramework.Cells;
using TbsFramework.Units;
using UnityEngine;

public class Stalker : Card
{
    public override void Start()
    {
        base.Start();

    }


    public override void cardAction()
    {
        base.cardAction();
        
        // The draw happens before the actor enters stealth.
        gm.drawFromDeckToHandByKeyword("Stealth",effectTimes);

        addHeatCost();
        targeting.actorUnit.enterStealth();
    }

    public override void applyDamage(System.Object sender, EventArgs e)
    {
    }

    public override void upgradeCard()
    {
        base.upgradeCard();
        // Upgrading draws one more card, for example 2 instead of 1.
        effectTimes += 1;
    }

    public override Card.CardType getCardType()
    {
        return Card.CardType.TECH;
    }

    public override Card.CardRarity getCardRarity()
    {
        return Card.CardRarity.COMMON;
    }

    public override Card.CardFaction GetCardFaction()
    {
        return Card.CardFaction.STELLARIUM_UNION;
    }
}
