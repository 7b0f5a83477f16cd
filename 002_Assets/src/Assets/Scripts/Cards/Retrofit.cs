/*
 * Replaces the current hand with the same number of freshly created turret cards. Each card is
 * independently chosen as a defense or attack turret. It discards the hand first, then draws the
 * new cards directly. Upgrading stops the card from depleting.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using TbsFramework.Units;
using TMPro;
using TbsFramework.Cells;
using UnityEngine;
using UnityEngine.UI;

public class Retrofit : Card
{

    public override void Start()
    {
        base.Start();  
    }

    public override void cardAction()
    {
        base.cardAction();
        addHeatCost();
        // The hand size is read before discarding, so the replacement count matches the hand as it
        // stood at this point.
        int cardsInHand = gm.cardManager.cardsInHand.Count;
        List<Card> creationCards = new List<Card>();
        for (int i = 0; i < cardsInHand; i++)
        {
            string cardName = "attackturret";
            // Next(1,10) returns 1 to 9. Values 1 to 5 give defenseturret (5 of 9) and 6 to 9
            // leave attackturret (4 of 9).
            if (RandomManager.instance.battleRandom.Next(1,10) <= 5)
            {
                cardName = "defenseturret";
            }
            Card creationCard = gm.cardManager.createCardFromName(cardName).GetComponent<Card>();
            creationCards.Add(creationCard);
        }

        // Discarding before drawing means the new cards go into an emptied hand.
        gm.cardManager.discardHand(true);
        gm.DrawCardsToHandDirectly(creationCards, true);
    }

    public override void applyDamage(System.Object sender, EventArgs e)
    {
    }
    public override void upgradeCard()
    {        
        base.upgradeCard();
        depleteCard = false;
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
        return Card.CardFaction.CANNON_WARRIORS;
    }    

}
