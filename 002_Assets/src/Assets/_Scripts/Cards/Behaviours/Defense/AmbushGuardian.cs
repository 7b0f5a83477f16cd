/*
 * Defense card whose shield gain doubles while any player ship with payload is in stealth. Start
 * subscribes to gm's enter and exit stealth events. Each event recomputes the modified stats for
 * the currently selected ship, so the shown value follows stealth changes. cardAction,
 * GetShieldDryRun and ConditionMet all use the same scan of player units.
 */
using System;
using TbsFramework.Cells;
using TbsFramework.Units;
using UnityEngine;

public class AmbushGuardian : Card
{
    public override void Start()
    {
        base.Start();
        // If gm is null at Start, no subscription is made and stealth changes do not refresh the
        // stats.
        if (gm != null)
        {
            gm.UnitEnteredStealth += unitStealthEvent;
            gm.UnitExitedStealth += unitStealthEvent;
        }
    }

    public void unitStealthEvent(object sender, EventArgs e)
    {
        // With no ship selected, the event is ignored.
        if (gm.shipSelectionManager.currentShip == null) return;
        setModifiedStats(gm.shipSelectionManager.currentShip);
    }

    public override void cardAction()
    {
        base.cardAction();
        // The bonus is either 1 or 2; several stealthed units still give only 2.
        int bonus = 1;
        foreach (Unit playerUnit in cellGrid.GetPlayerShipUnitsWithPayload())
        {
            if (playerUnit.stealthMode){
                bonus = 2;
            }
        }
        // For example, a shield gain of 5 gives 10 while any unit is stealthed.
        targeting.targetedUnit.replenishShield(getShieldGain() * bonus);
        // Heat is added after the shield is granted.
        addHeatCost();
        
    }
    
    
    public override void applyDamage(object sender, EventArgs e)
    {
    }
    
    public override int GetShieldDryRun(Unit actorUnit)
    {
        // The base preview is multiplied by the same stealth bonus, so the preview matches what
        // cardAction grants.
        int shield = base.GetShieldDryRun(actorUnit);
        int bonus = 1;
        foreach (Unit playerUnit in cellGrid.GetPlayerShipUnitsWithPayload())
        {
            if (playerUnit.stealthMode){
                bonus = 2;
            }
        }
        return shield*bonus;
    }
    
    /// <summary>
    /// True as soon as one player ship with payload is in stealth.
    /// </summary>
    public override bool ConditionMet()
    {
        foreach (Unit playerUnit in cellGrid.GetPlayerShipUnitsWithPayload())
        {
            if (playerUnit.stealthMode){
                return true;
            }
        }
        return false;
    }
    // --- upgrades / factions ---
    public override void upgradeCard()
    {
        base.upgradeCard();
        // Each upgrade adds 2 to the base shield value.
        this.shieldValue += 2;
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
        return CardFaction.STELLARIUM_UNION;
    }
}
