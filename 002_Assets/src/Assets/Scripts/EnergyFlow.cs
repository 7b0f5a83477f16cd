/*
 * Tech card that adds heat cost, plays a buff sound and grants effectTimes energy through the game
 * manager.
 */
using System;
using TbsFramework.Cells;
using TbsFramework.Units;
using UnityEngine;

public class EnergyFlow : Card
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

        // Example: with effectTimes 1 the player gains 1 energy, and 2 after one upgrade.
        gm.addEnergy(effectTimes);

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
