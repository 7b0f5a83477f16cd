/*
 * Lowers the energy cost of blue cards by 1 during a battle. Initialize discounts every blue card
 * that is not a status, curse or ritual in the hand, deck and discard pile. The OnCardDrawn
 * handler then discounts qualifying cards as they are drawn. CardsWithEffectApplied records each
 * discounted card, so the draw handler skips cards already in it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class BlackTomeBM : BattleModifierBase
{
    public List<Card> CardsWithEffectApplied = new List<Card>();

    public override void Initialize()
    {
        gm.OnCardDrawn += GameManagerOnOnCardDrawn;

        foreach (var card in gm.cardManager.cardsInHand)
        {
            if (!card.IsStatusOrCurseOrRitual() && card.getCardType() == Card.CardTypesBasedOnColours.BLUE)
            {
                CardsWithEffectApplied.Add(card);
                // The discount is registered with this game object as its source.
                card.addEnergyCostBonus(-1, gameObject);
            }
        }


        foreach (var card in gm.cardManager.deck)
        {
            if (!card.IsStatusOrCurseOrRitual() && card.getCardType() == Card.CardTypesBasedOnColours.BLUE)
            {
                CardsWithEffectApplied.Add(card);
                card.addEnergyCostBonus(-1, gameObject);
            }
        }
        
        foreach (var card in gm.cardManager.discardPile)
        {
            if (!card.IsStatusOrCurseOrRitual() && card.getCardType() == Card.CardTypesBasedOnColours.BLUE)
            {
                CardsWithEffectApplied.Add(card);
                card.addEnergyCostBonus(-1, gameObject);
            }
        }
    }

    private void GameManagerOnOnCardDrawn(object sender, EventArgs e)
    {
        // Blinks on every draw, before the filter, so the slot flashes even when the drawn card
        // gets no discount.
        blink();
        // The drawn card arrives as the event sender.
        var card = (Card)sender;
        if (card.IsStatusOrCurseOrRitual())
        {
            return;
        }
        if (card.getCardType() == Card.CardTypesBasedOnColours.BLUE && !CardsWithEffectApplied.Contains(card))
        {
            CardsWithEffectApplied.Add(card);
            card.addEnergyCostBonus(-1,gameObject);
        }
    }

    public override bool conditionMet()
    {
        return NavigationManager.instance.IsBattleScene();
    }

    public override ModRarity getModRarity()
    {
        return ModRarity.Common;
    }
}
