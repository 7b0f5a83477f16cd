/*
 * Tech card that resets heat to 0 on every player ship and grants effectTimes energy. It also adds
 * a "heatoverload" card, made by the card manager, to the deck.
 */
using System;
using System.Collections.Generic;
using TbsFramework.Cells;
using TbsFramework.Grid.GridEvents;
using TbsFramework.Units;
using TMPro;
using UnityEngine;

public class EntropyRebalance : Card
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

        
        
        foreach (BaseUnit unit in cellGrid.GetPlayerShipUnits()) {
            // setHeat assigns the value, so ships below 0 heat are also brought up to 0.
            unit.setHeat(0);
        }
        
        gm.addEnergy(effectTimes);
        SoundEffectManager.instance.genericBuff();
        
        // The new card is built from its name through the card manager and is then added to the
        // deck with the flag set to true.
        var overloadCard = gm.cardManager.createCardFromName("heatoverload").GetComponent<Card>();
        
        gm.addCardsToDeck(new List<Card>{overloadCard}, true);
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
        return CardRarity.EPIC;
    }

    public override CardFaction GetCardFaction()
    {
        return CardFaction.INDUSTRIALS;
    }
}
