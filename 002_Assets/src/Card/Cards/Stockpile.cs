/*
 * Creates effectTimes new homing missile cards and marks them upgraded when this card is upgraded.
 * It adds them all to the deck in one call, before the base play and heat are applied.
 */
using System.Collections.Generic;
using TbsFramework.Cells;
using TbsFramework.Units;
using UnityEngine;

public class Stockpile : Card
{
    public override void Start()
    {
        base.Start();
    }

    public override void cardAction()
    {
        //Create HomingMissile cards and add them to the deck
        List<Card> cardsToDraw = new List<Card>();
        for(int i = 0; i < effectTimes; i++)
        {
            // Creates one new card object on each pass; for example, an effectTimes of 2 adds two
            // cards.
            GameObject card = gm.cardManager.createCardFromName("homingmissile");
            Card realCard = card.GetComponent<Card>();
            // The upgrade flag is only ever set to true here. Copies made by a card that is not
            // upgraded keep whatever the created card already has.
            if (upgraded)
            {
                realCard.upgraded = true;
            }
            cardsToDraw.Add(realCard);
        }
        gm.addCardsToDeck(cardsToDraw, true);
        
        base.cardAction();
        addHeatCost();
    }

    public override void upgradeCard()
    {
        base.upgradeCard();
        // Upgrading adds two more cards per play.
        effectTimes += 2;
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
        return Card.CardFaction.ASTRO_MEGACORP;
    }
}
