/*
 * Card that sets the acting ship's heat to -1, adds this card's heat cost and plays the cooling
 * sound. setHetCostProjected previews that same end value on the ship's heat bar.
 */
using System;
using TbsFramework.Cells;
using TbsFramework.Grid;
using TbsFramework.Grid.GridEvents;
using TbsFramework.Units;
using TMPro;
using UnityEngine;

public class CryoFlush : Card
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
        SoundEffectManager.instance.shipCooled();

        // Heat is assigned rather than reduced, so the result is -1 whatever the heat was before.
        targeting.actorUnit.setHeat(-1);

    }

    public override void applyDamage(System.Object sender, EventArgs e)
    {
        
    }

    public override void setHetCostProjected(BaseUnit selectedShip)
    {

        // At -1 there is no change to preview, so the bar is left as it is.
        if(selectedShip.currentHeat == -1)
        {
            return;
        }

        // Both branches pass -1 minus the current heat: heat 3 gives -(3+1) = -4, and heat -3
        // gives |-3|-1 = 2.
        if(selectedShip.currentHeat >= 0) {

            selectedShip.heatProgressBar.updateBar(selectedShip.currentHeat, selectedShip.getHeatCapacity(),
                -1 * (selectedShip.currentHeat + 1) );


        }
        else
        {
            selectedShip.heatProgressBar.updateBar(selectedShip.currentHeat, selectedShip.getHeatCapacity(),
                Mathf.Abs(selectedShip.currentHeat) - 1);
            
        }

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
        return CardRarity.COMMON;
    }

    public override CardFaction GetCardFaction()
    {
        return CardFaction.INDUSTRIALS;
    }
}
