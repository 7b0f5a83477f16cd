/*
 * Plays a Rekindle card: if the discard pile is not empty and the hand has room, it moves the last
 * card of the discard pile back into the hand and then applies the card's heat cost. Upgrading
 * stops the card from depleting.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using TbsFramework.Cells;
using TbsFramework.Units;

public class Rekindle : Card
{
    public override void Start()
    {
        base.Start();
    }

    public override void cardAction()
    {
        // The list is still empty at the check below, so the hand-size test compares the hand
        // alone against MAX_HAND_SIZE.
        List<Card> indirectCards = new List<Card>();
        if (gm.cardManager.discardPile.Count > 0 
            && gm.cardManager.cardsInHand.Count + indirectCards.Count < GameManager.MAX_HAND_SIZE)
        {
            // Takes the final entry of discardPile, so at most one card is ever returned.
            Card lastCardInDiscard = gm.cardManager.discardPile[gm.cardManager.discardPile.Count-1];
            indirectCards.Add(lastCardInDiscard);
        }
        base.cardAction();
        List<Card> movedCards = gm.DrawCardsToHandDirectly(indirectCards);
        // Only the cards that DrawCardsToHandDirectly reports as moved are taken out of the
        // discard pile, so a card that did not reach the hand stays there.
        foreach (Card card in movedCards)
        {
            gm.cardManager.discardPile.Remove(card);
        }
        addHeatCost();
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
        return Card.CardFaction.COUNTER_HORROR;
    }
    
}
