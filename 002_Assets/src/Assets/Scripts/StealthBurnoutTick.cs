using System;
using TbsFramework.Units;
using UnityEngine;

/// <summary>
/// Stealth burnout: the ship gains a stack for each turn it starts in stealth (GameManager adds them); at the end
/// of each of its turns in stealth it gains heat equal to the stacks. Leaving stealth clears it.
/// </summary>
public class StealthBurnoutTick : BaseStatusEffect
{
    public override void Start()
    {
        base.Start();
        unit.UnitExitStealth += unitExitStealth;
    }

    private void unitExitStealth(object sender, EventArgs e)
    {
        // Unity's == reports a destroyed component as null, and the exit event can still reach the
        // handler of a component that is gone.
        if (this == null)
        {
            return;
        }
        endTick();
    }

    public override void tick()
    {
        if (this == null || unit == null || stack <= 0)
        {
            return;
        }

        // If the ship is out of stealth when the tick runs, the effect ends and no heat is added
        // for that turn.
        if (!unit.stealthMode)
        {
            endTick();
            return;
        }

        if (unit is BaseUnit baseUnit)
        {
            baseUnit.addHeat(stack);
        }
    }

    public override void effectEnded()
    {
        base.effectEnded();
        if (unit != null)
        {
            unit.UnitExitStealth -= unitExitStealth;
        }
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        if (unit != null)
        {
            unit.UnitExitStealth -= unitExitStealth;
        }
    }
}
