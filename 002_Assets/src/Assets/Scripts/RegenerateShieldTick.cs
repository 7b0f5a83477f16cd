using System;
using TbsFramework.Units;
using UnityEngine;

/// <summary>
/// Regenerate shield: at the end of its turn the unit replenishes shield equal to the stacks, then loses one stack.
/// </summary>
public class RegenerateShieldTick : BaseStatusEffect
{
    public override void Start()
    {
        base.Start();
        statusType = StatusType.Positive;
    }

    public override void tick()
    {
        if (this == null)
        {
            return;
        }

        // A unit with no armor left gains nothing, but base.tick still takes the stack.
        if (unit != null && stack > 0 && unit.currentArmor > 0)
        {
            SoundEffectManager.instance.shieldUp();
            unit.replenishShield(getShieldGain(stack, unit, unit));
        }

        base.tick();
    }
}
