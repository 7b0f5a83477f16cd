/*
 * Gives its unit a defense modifier of 1 against most attack types and keeps it through turn ends.
 */
using System;
using TbsFramework.Layouts;
using TbsFramework.Units;
using UnityEngine;

public class DebrisCoverTick : BaseStatusEffect, DefenseModifierInterface
{


    public override void Start()
    {
        base.Start();
    }

    public override void turnEnded(object sender, EventArgs e)
    {
        //do not remove at the end of turn
    }

    public int defenseModifier(int damage, Unit actorUnit, Unit targetUnit, AttackType attackType)
    {
        switch (attackType)
        {
            case AttackType.RADIOACTIVE:
            case AttackType.COLLISION:
            case AttackType.ELDRITCH:
            case AttackType.ENVIRONMENTAL:
            case AttackType.MADNESS:
                // These attack types get no bonus, whichever unit is targeted.
                return 0;
        }
        
        
        // Only attacks aimed at this effect's own unit are modified.
        if (unit != targetUnit)
        {
            return 0;
        }
        return 1;
    }
}
