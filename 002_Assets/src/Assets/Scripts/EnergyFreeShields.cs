/*
 * Tech card that draws effectTimes defense cards and makes each one cost no energy for this turn,
 * passing this card's object along with each change.
 */
using System;
using System.Collections.Generic;
using TbsFramework.Cells;
using TbsFramework.Grid.GridEvents;
using TbsFramework.Units;
using TMPro;
using UnityEngine;

public class EnergyFreeShields : Card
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

        // Only the cards returned by this draw become free; cards already in hand are untouched.
        List<Card> drawnCards = gm.drawFromDeckToHand(CardType.DEFENSE, effectTimes);
        SoundEffectManager.instance.genericBuff();
        foreach (var card in drawnCards)
        {
            card.setEnergyCostZeroForATurn(this.gameObject);
        }
    }

    public override void applyDamage(System.Object sender, EventArgs e)
    {
        
    }

    public override void upgradeCard()
    {
        base.upgradeCard();
        energyCost = 0;

    }

    public override CardType getCardType()
    {
        return CardType.TECH;
    }

    public override CardRarity getCardRarity()
    {
        return CardRarity.RARE;
    }

    public override CardFaction GetCardFaction()
    {
        return CardFaction.COUNTER_HORROR;
    }
}
