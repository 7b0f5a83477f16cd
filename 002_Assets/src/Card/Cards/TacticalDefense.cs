/*
 * Restores the targeted unit's shield, then puts effectTimes new defense turret cards straight
 * into the hand, each set to deplete. Heat is added last.
 */
using System;
using System.Collections.Generic;
using TbsFramework.Cells;
using TbsFramework.Units;
using UnityEngine;

public class TacticalDefense : Card
{
    public override void Start()
    {
        base.Start();
    }

    public override void cardAction()
    {
        base.cardAction();
        targeting.targetedUnit.replenishShield(getShieldGain());

        List<Card> cardsToDraw = new List<Card>();
        for(int i = 0; i < effectTimes; i++)
        {
            GameObject card = gm.cardManager.createCardFromName("defenseturret");
            var defenseturretCard  = card.GetComponent<Card>();
            // Calls Start directly, so the new card is set up now, before depleteCard is set and
            // before the card reaches the hand.
            defenseturretCard.Start();
            // The created turret cards deplete when they are played.
            defenseturretCard.depleteCard = true;
            cardsToDraw.Add(defenseturretCard);
        }
        gm.DrawCardsToHandDirectly(cardsToDraw,true);
        
        addHeatCost();
    }

    public override void applyDamage(System.Object sender, EventArgs e)
    {
    }

    public override void upgradeCard()
    {
        base.upgradeCard();
        shieldValue += 5;
        // Upgrading adds 5 shield and one more turret card, for example 2 instead of 1.
        effectTimes++;
    }

    public override Card.CardType getCardType()
    {
        return Card.CardType.DEFENSE;
    }

    public override Card.CardRarity getCardRarity()
    {
        return Card.CardRarity.COMMON;
    }

    public override Card.CardFaction GetCardFaction()
    {
        return Card.CardFaction.CANNON_WARRIORS;
    }
}
