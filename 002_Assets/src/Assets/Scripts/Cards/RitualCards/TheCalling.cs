/*
 * Ritual that adds two newly created ritual cards, each chosen at random from those not named
 * "thecalling", directly to the hand.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using TbsFramework.Cells;
using TbsFramework.Units;

public class TheCalling : RitualCard
{
    public override void Start()
    {
        base.Start();
    }

    public override void cardAction()
    {
        base.cardAction();
    }

    public override void cardRitualAction()
    {
        List<Card> creationCards = new List<Card>();
        for (int i = 0; i < 2; i++)
        {
            // The random card is used only to read its internal ID. A new card is created from
            // that ID, and the two picks are independent, so both can be the same card.
            Card removeCard = gm.cardManager.getRandomRitualCardExcludingName("thecalling").GetComponent<Card>(); 
            GameObject replaceCard = gm.cardManager.createRitualCardFromName(removeCard.gameObject.GetComponent<RitualCard>().getInternalID());
            creationCards.Add(replaceCard.GetComponent<Card>());

        }
        // The true flag is the same one RestockTurrets and Retrofit pass when adding created
        // cards.
        gm.DrawCardsToHandDirectly(creationCards,true);
    }

    public override void applyDamage(System.Object sender, EventArgs e)
    {
    }
    public override void upgradeCard()
    {
        base.upgradeCard();

    }
    public override Card.CardType getCardType()
    {
        return Card.CardType.ATTACK;
    }
    
    public override Card.CardRarity getCardRarity()
    {
        return Card.CardRarity.COMMON;
    }
    public override Card.CardFaction GetCardFaction()
    {
        return Card.CardFaction.RITUAL;
    }
    
}
