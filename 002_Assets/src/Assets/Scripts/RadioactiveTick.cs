using System;
using TbsFramework.Units;
using UnityEngine;

/// <summary>
/// Radioactive: at the end of its turn the unit takes radioactive damage equal to the stacks, then loses one stack.
/// skipTurn (set by who applies it during the enemy's turn) spares the first tick.
/// </summary>
public class RadioactiveTick : BaseStatusEffect
{
    public override void tick()
    {
        if (this == null)
        {
            return;
        }

        // The spared tick keeps its stacks; only skipTurn is cleared.
        if (skipTurn && stack > 0)
        {
            skipTurn = false;
            return;
        }

        if (unit != null && stack > 0 && unit.currentArmor > 0)
        {
            SoundEffectManager.instance.radioactiveTick();
            unit.DefendHandler(null, stack, AttackType.RADIOACTIVE, false);
        }

        // Runs after the damage, so the hit uses the stack count before it drops, e.g. 3 stacks
        // deal 3, then 2 remain.
        base.tick();
    }
}
