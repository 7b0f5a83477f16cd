/*
 * Defense card that turns the drones on the acting ship into shield. Each drone is worth
 * statusStacks shield; the drones are removed and the shield is applied. ConditionMet allows play
 * only when the targeted ship has drones.
 */
using System;
using TbsFramework.Cells;
using TbsFramework.Units;
using UnityEngine;

public class Reclaim : Card {
    public override void Start() {
        base.Start();
    }

    public override void cardAction() {
        base.cardAction();
        addHeatCost();
        SoundEffectManager.instance.dronesAdded();
        int numberOfDrones = DroneHelper.GetNumberOfDronesOnShip(targeting.actorUnit);
        // Drones are counted before they are removed. With 3 drones and statusStacks 2,
        // shieldValue becomes 6, which getShieldGain then uses.
        shieldValue = numberOfDrones * statusStacks;
        DroneHelper.RemoveAllDronesOnShip(targeting.actorUnit);
        targeting.actorUnit.replenishShield(getShieldGain());
    }

    public override void applyDamage(object sender, EventArgs e)
    {
    }

    public override bool ConditionMet()
    {
        if (targeting == null)
        {
            return false;
        }

        if (targeting.targetedUnit == null)
        {
            return false;
        }

        return DroneHelper.ShipHasDrones(targeting.targetedUnit);
    }

    public override int GetShieldDryRun(Unit actorUnit)
    {
        base.GetShieldDryRun(actorUnit);
        int numberOfDrones = DroneHelper.GetNumberOfDronesOnShip(actorUnit);
        // Uses the same formula as cardAction but neither sets shieldValue nor removes drones.
        return this.statusStacks * numberOfDrones;
    }
    
    public override void upgradeCard()
    {
        base.upgradeCard();
       // Each drone gives 2 more shield, so 3 drones give 6 more.
       statusStacks += 2;
        
    }


    public override CardType getCardType() {
        return CardType.DEFENSE;
    }

    public override CardRarity getCardRarity() {
        return CardRarity.COMMON;
    }

    public override CardFaction GetCardFaction() {
        return CardFaction.EXPEDITIONARIES;
    }
}
