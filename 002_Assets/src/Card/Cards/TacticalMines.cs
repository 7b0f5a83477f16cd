/*
 * Puts effectTimes new proximity mine cards straight into the hand, then runs the base play and
 * adds heat. The card's highlight covers only the cell under the cursor.
 */
using System.Collections.Generic;
using TbsFramework.Cells;
using TbsFramework.Units;
using UnityEngine;

public class TacticalMines : Card
{
    public override void Start()
    {
        base.Start();

    }


    public override void cardAction()
    {
        List<Card> cardsToDraw = new List<Card>();
        for (int i = 0; i < effectTimes; i++)
        {
            // The mine cards go into the list as they were created.
            cardsToDraw.Add(gm.cardManager.createCardFromName("proximitymine").GetComponent<Card>());
        }
        gm.DrawCardsToHandDirectly(cardsToDraw, true);

        base.cardAction();
        addHeatCost();
    }

    public override void upgradeCard()
    {
        base.upgradeCard();
        // Upgrading adds one more mine card per play.
        this.effectTimes++;
    }
    
    public override List<Cell> getHighlightArea(Cell centerCell)
    {
        // Highlights only the center cell, whatever the card's range.
        return new List<Cell> { centerCell };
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
