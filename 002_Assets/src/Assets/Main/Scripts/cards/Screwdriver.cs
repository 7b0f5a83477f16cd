/*
 * Tech card that draws effectTimes cards from the deck, but only while the hand holds at least one
 * card with isMalfunction set; ConditionMet reports the same test.
 */
using System;
using System.Linq;
using UnityEngine;

public class Screwdriver : Card
{
    public override void Start()
    {
        base.Start();
    }

    public override void cardAction()
    {
        base.cardAction();

        addHeatCost();
        // The hand is checked after base.cardAction and addHeatCost have run. With no malfunction
        // card present, heat is still added and nothing is drawn.
        if (gm.cardManager.cardsInHand.Where(c => c.isMalfunction).Count() > 0)
        {
            gm.drawFromDeckToHand(effectTimes);
        }
    }

    public override bool ConditionMet()
    {
        return gm.cardManager.cardsInHand.Where(c => c.isMalfunction).Count() > 0;
    }

    public override void applyDamage(object sender, EventArgs e)
    {
    }

    public override void upgradeCard()
    {
        base.upgradeCard();
        // The upgrade draws one more card.
        effectTimes++;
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
        return CardFaction.COUNTER_HORROR;
    }
}
