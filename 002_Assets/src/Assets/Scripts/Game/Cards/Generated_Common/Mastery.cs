/*
 * Tech card that upgrades random cards in hand. It collects the eligible cards, draws up to
 * effectTimes distinct ones with battleRandom, then upgrades each and rebuilds its stats.
 */
using System;
using System.Collections.Generic;


public class Mastery : Card
{
    public override void Start()
    {
        base.Start();
        if (gm != null)
        {
        }
    }

    public override void cardAction()
    {
        base.cardAction();

        addHeatCost();
        SoundEffectManager.instance.genericBuff();

        List<Card> cardsToUpgrade = new List<Card>();

        List<Card> optionalCards = new List<Card>();

        foreach (Card card in gm.cardManager.cardsInHand)
        {
            // A card is eligible only if it is not yet upgraded, is not this card, is not a
            // status, curse or ritual, and is marked upgradeable.
            if(!card.upgraded && card != this && !card.IsStatusOrCurseOrRitual() && card.upgradeable)
            {
                optionalCards.Add(card);
            }
        }

        for (int i = 0; i < effectTimes; i++)
        {
            // Stops early when eligible cards run out, so effectTimes 3 with two candidates
            // upgrades both and nothing more.
            if (optionalCards.Count <= 0)
            {
                break;
            }
            //pick random
            Card cardToUpgrade = optionalCards[RandomManager.instance.battleRandom.Next(0, optionalCards.Count)];
        
            cardsToUpgrade.Add(cardToUpgrade);
            // Removing the pick means no card can be chosen twice in one play.
            optionalCards.Remove(cardToUpgrade);
        }

        foreach (Card card in cardsToUpgrade)
        {
            card.cardPulseAnimation();
            card.upgradeCard(); ;
            // Stats are rebuilt after the upgrade, passing true, so the changed values appear on
            // the card.
            card.initCardStats(true);
        }

    }

    public override void applyDamage(object sender, EventArgs e)
    {
    }

    public override void upgradeCard()
    {
        base.upgradeCard();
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
        return CardFaction.DOMINION;
    }
}
