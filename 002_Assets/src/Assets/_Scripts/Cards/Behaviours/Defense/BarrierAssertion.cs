/*
 * Defense card that adds heat and gives the targeted unit getShieldGain() shield. It then calls
 * taunt with the actor and 10 on every enemy unit within 2 cells of the actor.
 */
using System;
using TbsFramework.Cells;
using TbsFramework.Units;
using UnityEngine;

public class BarrierAssertion : Card
{
    public override void Start()
    {
        base.Start();
    }

    public override void cardAction()
    {
        base.cardAction();
        addHeatCost();
        targeting.targetedUnit.replenishShield(getShieldGain());
        foreach (Unit unit in cellGrid.GetPlayerEnemyUnits())
        {
            // Range is measured from the actor's cell, not the shielded target's, so a distance of
            // 2 still counts.
            if (unit.Cell.GetDistance(targeting.actorUnit.Cell) <= 2)
            {
                // The unit's Aggro component is fetched directly, so a unit without one makes this
                // call throw.
                unit.gameObject.GetComponent<Aggro>().taunt(targeting.actorUnit, 10);
            }
        }
    }
    
    
    public override void applyDamage(object sender, EventArgs e)
    {
    }
    
    // --- upgrades / factions ---
    public override void upgradeCard()
    {
        base.upgradeCard();
        // The upgrade sets the shield value to exactly 9 rather than adding to it.
        this.shieldValue = 9;
    }

    public override Card.CardType getCardType()
    {
        return Card.CardType.DEFENSE;
    }

    public override Card.CardRarity getCardRarity()
    {
        return Card.CardRarity.COMMON;
    }

    public override Card.CardFaction GetCardFaction()
    {
        return CardFaction.CANNON_WARRIORS;
    }
}
