/*
 * When this card is drawn, it draws effectTimes more cards from the deck. Playing it only runs the
 * base play and adds heat.
 */
using System;
using TbsFramework.Cells;
using TbsFramework.Units;
using UnityEngine;

public class TemporalDraw : Card
{
    public override void Start()
    {
        base.Start();
        if(gm != null){
            // Subscribes only when the card is in a battle.
            OnCardDrawn += cardDrawn;
        }
    }

    public void cardDrawn(System.Object sender, EventArgs e)
    {
        // A malfunctioning copy draws nothing.
        if (isMalfunction)
        {
            return;
        }
        gm.drawFromDeckToHand(effectTimes);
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
        base.upgradeCard();
        // Upgrading makes the card cost 0.
        energyCost = 0;
    }

    public override Card.CardType getCardType()
    {
        return Card.CardType.TECH;
    }

    public override Card.CardRarity getCardRarity()
    {
        return Card.CardRarity.EPIC;
    }

    public override Card.CardFaction GetCardFaction()
    {
        return Card.CardFaction.COUNTER_HORROR;
    }
}
