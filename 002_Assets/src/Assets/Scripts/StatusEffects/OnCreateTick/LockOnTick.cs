/*
 * Status effect that lasts a number of attacks. While active, the unit's targetedRangeBonus is
 * raised by 2, and the unit gets -2 as a defense modifier and +2 as a range modifier whenever it
 * is the target. Each attack on the unit removes one stack through tick and raises OnStackRemoved.
 * effectEnded takes back the bonus and unsubscribes from UnitAttacked.
 */
using System;
using TbsFramework.Cells;
using TbsFramework.Units;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Unit has reduced evasion next turn after attacked,
/// is usually applied by Locator
/// </summary>
public class LockOnTick : BaseStatusEffect, DefenseModifierInterface, CardRangeModifierInterface
{
    public override void Start()
    {
        base.Start();

        unit.UnitAttacked += unitDefended;

        unit.targetedRangeBonus += 2;
        

    }


    public void unitDefended(object sender, AttackEventArgs e)
    {
        // Once stacks are used up, further attacks change nothing.
        if (stack <= 0){
            return;
        }
        tick();
        OnStackRemoved?.Invoke(this, EventArgs.Empty);

    }

    public override void effectEnded()
    {
        base.effectEnded();

        unit.targetedRangeBonus -= 2;

        
        //watch for out of order issues
        unit.UnitAttacked -= unitDefended;

    }

    public override void turnEnded(object sender, System.EventArgs e)
    {
    }

    public int defenseModifier(int damage, Unit actorUnit, Unit targetUnit, AttackType attackType){
        if (this.unit == targetUnit){
            return -2;
        }
        return 0;
    }

    public int rangeModifierInterface(int range, Unit actorUnit, Unit targetUnit, Card card){
        if (this.unit == targetUnit){
            return 2;
        }
        return 0;
    }

}
