/*
 * Tech card that adds heat and then calls enterStealth on every player ship unit with payload that
 * the grid returns.
 */
using System;
using TbsFramework.Cells;
using TbsFramework.Units;
using UnityEngine;

public class AssassinsManeuver : Card
{
    public override void Start()
    {
        base.Start();
    }

    public override void cardAction()
    {
        base.cardAction();
        addHeatCost();
        // Every unit in the returned list is affected, whatever its distance from the actor.
        foreach (Unit unit in cellGrid.GetPlayerShipUnitsWithPayload())
        {
            unit.enterStealth();
        }
    }
    
    
    
   

    public override void applyDamage(object sender, System.EventArgs e)
    {
        
    }

    public override void upgradeCard()
    {
        base.upgradeCard();
        // Each upgrade lowers the energy cost by 1.
        this.energyCost--;
    }
    
    public override CardType getCardType()
    {
        return Card.CardType.TECH;
    }
    public override Card.CardRarity getCardRarity()
    {
        return Card.CardRarity.COMMON;
    }
    
    public override Card.CardFaction GetCardFaction()
    {
        return CardFaction.STELLARIUM_UNION;
    }

}
