/*
 * On pick-up, upgrades up to four random eligible cards of the initial deck, then adds one random
 * curse card to it. Eligible cards are upgradeable, not yet upgraded, and not a status, curse or
 * ritual. Each pick is removed from the pool, so no card is chosen twice, and fewer than four are
 * upgraded when the pool runs short. Both the card picks and the curse pick use battleRandom.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class CursedUpgradeBM : BattleModifierBase
{
    /// <summary>
    /// Card names passed to createCardFromName; one is picked at random per pick-up.
    /// </summary>
    public List<string> curses = new List<string>
    {
        "heatoverload",
        "floatingpointerror",
        "shackled"
    };


    public override void Initialize()
    {
        
    }

    public override void OnPickUp()
    {
        base.OnPickUp();

        var upgradedCards = new List<Card>();
        var upgradableCards = new List<Card>();

        var cardManager = ReferenceManager.instance.cardManager;
        var gameManager = ReferenceManager.instance.gameManager;

        // Without either manager the pick-up does nothing, not even adding the curse.
        if (cardManager == null)
        {
            return;
        }

        if (gameManager == null)
        {
            return;
        }
       
        foreach (var card in cardManager.initialDeck)
        {
            if (!card.upgraded 
                && !card.IsStatusOrCurseOrRitual() 
                && card.upgradeable)
            {
                upgradableCards.Add(card);
            }
        }

        for (int i = 0; i < 4; i++)
        {
            if (upgradableCards.Count <= 0)
            {
                break;
            }
            
            var card = upgradableCards[RandomManager.instance.battleRandom.Next(0, upgradableCards.Count)];
            upgradedCards.Add(card);
            upgradableCards.Remove(card);
        }

        foreach (var card in upgradedCards)
        {
            // Each chosen card pulses, is upgraded, and then has its stats initialised again.
            card.cardPulseAnimation();
            card.upgradeCard();
            card.initCardStats(true);
        }

        var curseString = curses[RandomManager.instance.battleRandom.Next(0, curses.Count)];
        var curse = cardManager.createCardFromName(curseString).GetComponent<Card>();
        cardManager.addCardToInitalDeck(curse);
    }

    public override ModRarity getModRarity()
    {
        return ModRarity.Common;
    }
}
