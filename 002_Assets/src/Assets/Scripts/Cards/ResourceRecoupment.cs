/*
 * Returns up to effectTimes randomly chosen cards from the depleted pile to the deck, taking each
 * one out of the depleted pile first. It also applies heat and plays the generic buff sound.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using TbsFramework.Cells;
using TbsFramework.Units;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ResourceRecoupment : Card
{
    public override void Start()
    {
        base.Start();  
    }

    public override void cardAction()
    {
        base.cardAction();
        addHeatCost();
        SoundEffectManager.instance.genericBuff();
        List<Card> reviveCards = new List<Card>();
        // The loop stops early once the depleted pile is empty. With effectTimes 2 and one
        // depleted card, only one card is revived.
        for (int i = 0; i < effectTimes; i++)
        {
            if (gm.cardManager.depletedPile.Count == 0)
            {
                break;
            }
            // Next's upper bound is exclusive, so the index is always valid. Removing each pick
            // keeps the same card from being chosen twice.
            Card reviveCard = gm.cardManager.depletedPile[RandomManager.instance.battleRandom.Next(0, gm.cardManager.depletedPile.Count)];
            gm.cardManager.removeCardFromDeplete(reviveCard);
            reviveCards.Add(reviveCard);
        }
        gm.addCardsToDeck(reviveCards);
    }

    public override void applyDamage(System.Object sender, EventArgs e)
    {
    }
    public override void upgradeCard()
    {        
        base.upgradeCard();
        // Each upgrade revives one more card.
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
        return Card.CardFaction.COUNTER_HORROR;
    }    

}
