/*
 * Tech card that adds heat cost and gives the acting ship extra movement equal to what
 * getMovementPoints returns.
 */
using System;
using TbsFramework.Cells;
using TbsFramework.Grid.GridEvents;
using TbsFramework.Units;
using TMPro;
using UnityEngine;

public class EtherealImpulse : Card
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
        SoundEffectManager.instance.genericBuff();

        // Example: if getMovementPoints returns 3, the ship gets 3 more points.
        targeting.actorUnit.addMovementPoints(targeting.actorUnit.getMovementPoints());

    }

    public override void applyDamage(System.Object sender, EventArgs e)
    {
        
    }

    public override void upgradeCard()
    {
        base.upgradeCard();
        // Upgrading clears depleteCard; nothing else changes in this override.
        depleteCard = false;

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
