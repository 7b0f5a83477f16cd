/*
 * Tech card that draws statusStacks attack cards from the deck and lowers each drawn card's heat
 * cost for this turn by effectTimes.
 */
using System;
using System.Collections.Generic;
using TbsFramework.Cells;
using TbsFramework.Grid.GridEvents;
using TbsFramework.Units;
using TMPro;
using UnityEngine;

public class EfficientArsenal : Card
{
    // Start is called before the first frame update
    public override void Start()
    {
        base.Start();
    }


    public override void cardAction()
    {
        base.cardAction();
        addHeatCost();
        List<Card> drawnCards = gm.drawFromDeckToHand(CardType.ATTACK, statusStacks);

        foreach (var card in drawnCards)
        {
            // Example: effectTimes 1 gives each drawn card a -1 bonus, and -2 after one upgrade.
            // Only cards the draw actually returns get the discount.
            card.addHeatCostBonusThisTurn(effectTimes * -1, this.gameObject);
        }
    }

    public override void applyDamage(System.Object sender, EventArgs e)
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
        return CardFaction.COUNTER_HORROR;
    }
}
