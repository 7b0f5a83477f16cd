/*
 * Restores its unit's shield when the unit is attacked with no shield left, spending one stack per
 * restore. Turn ends do not remove it.
 */
using System;
using TbsFramework.Units;
using UnityEngine;

public class EmergencyShieldTick : BaseStatusEffect
{
    public override void Start()
    {
        base.Start();
        unit.UnitAttacked += unitAttacked;
    }

    public void unitAttacked(object sender, EventArgs e)
    {
        // Any remaining shield, even 1 point, leaves the stack untouched.
        if (unit.currentShield != 0)
        {
            return;
        }
        
        // Example: maxShield 10 with shield modifiers summing to 2 restores 12.
        int shieldValue = getShieldGain(unit.maxShield, unit, unit);
        unit.replenishShield(shieldValue);
        
        tick();
    }

    public override void effectEnded()
    {
        base.effectEnded();
        unit.UnitAttacked -= unitAttacked;
        cellGridManager.TurnEnded -= turnEnded;
    }
    

    public override void turnEnded(object sender, EventArgs e)
    {
        //do not remove at the end of turn
    }
}
