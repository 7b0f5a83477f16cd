/*
 * Tech card that adds heat, plays a sound, and raises the targeted unit's maxHeatMod by
 * effectTimes. Its heat preview shows the capacity already enlarged by the same amount.
 */
using System;
using TbsFramework.Cells;
using TbsFramework.Units;
using UnityEngine;

public class CapacitorOvercharge : Card
{
    public override void Start()
    {
        base.Start();
    }
  
    public override void cardAction()
    {
        base.cardAction();
        addHeatCost();
        SoundEffectManager.instance.genericBuff();
        // The modifier is added to, so repeated plays stack: two plays with effectTimes 2 add 4.
        targeting.targetedUnit.maxHeatMod += effectTimes;
    }
    
    public override void setHetCostProjected(BaseUnit selectedShip)
    {
        // For example, capacity 8 with effectTimes 2 previews a bar of capacity 10 alongside the
        // modified heat cost.
        selectedShip.heatProgressBar.updateBar(selectedShip.currentHeat, selectedShip.getHeatCapacity() + effectTimes, this.heatCostModified);
    }
    

    public override void applyDamage(object sender, EventArgs e)
    {

    }
    
    public override void upgradeCard()
    {
        base.upgradeCard();
        // Each upgrade adds 2 more to the capacity gain.
        this.effectTimes+=2;
    }


    public override CardType getCardType()
    {
        return Card.CardType.TECH;
    }
    
    public override Card.CardRarity getCardRarity()
    {
        return Card.CardRarity.RARE;
    }
    
    public override Card.CardFaction GetCardFaction()
    {
        return CardFaction.INDUSTRIALS;
    }
}
