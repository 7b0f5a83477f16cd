/*
 * Builds up plasma stacks and turns them into an explosion. Both addStack and setStack let the
 * base class store the new count, then call explode once it reaches activateOnStack. explode
 * spends the threshold through setStackQuiet, damages the neighbouring units and then the unit
 * itself, and ends the effect when less than one stack remains. tick is left empty, so turns never
 * wear the stacks down.
 */
using System;
using System.Linq;
using TbsFramework.Units;
using UnityEngine;

/// <summary>
/// Plasma build-up: stacks gather on the unit (the squid's shots add them); once they reach activateOnStack the
/// plasma explodes, dealing damage to the unit and to every unit next to it, and the stacks are spent.
/// </summary>
public class PlasmaBuildupTick : BaseStatusEffect
{
    public int activateOnStack = 3;
    public int damage = 6;
    public GameObject explosionEffect;
    public GameObject secondaryExplosionEffect;

    public override void addStack(int s)
    {
        base.addStack(s);
        if (stack >= activateOnStack)
        {
            explode();
        }
    }

    public override void setStack(int s)
    {
        base.setStack(s);
        if (stack >= activateOnStack)
        {
            explode();
        }
    }

    private void explode()
    {
        if (this == null || unit == null)
        {
            return;
        }

        // Writes the stack directly instead of through setStack, so the threshold check cannot
        // fire again. With 4 stacks and a threshold of 3, one stack stays on and no second
        // explosion follows in this call.
        setStackQuiet(stack - activateOnStack);

        SoundEffectManager.instance.squidAoeExplosion();
        if (explosionEffect != null)
        {
            Instantiate(explosionEffect, unit.transform.position, Quaternion.identity);
        }

        if (unit.Cell != null && cellGridManager != null)
        {
            foreach (var cell in cellGridManager.Cells)
            {
                if (cell != unit.Cell && unit.Cell.GetDistance(cell) <= 1 && secondaryExplosionEffect != null)
                {
                    Instantiate(secondaryExplosionEffect, cell.transform.position, Quaternion.identity);
                }
            }

            // Copied to an array because the damage below can change the set of units.
            foreach (var other in cellGridManager.GetAllAttackableUnitsWithPayload(true).ToArray())
            {
                if (other != unit && other.Cell != null && unit.Cell.GetDistance(other.Cell) <= 1)
                {
                    other.DefendHandler(null, damage, AttackType.PLASMA, false);
                }
            }
        }

        unit.DefendHandler(null, damage, AttackType.PLASMA, false);

        if (this != null && stack < 1)
        {
            endTick();
        }
    }

    private void setStackQuiet(int s)
    {
        stack = Mathf.Max(s, 0);
        if (statusContainer != null && unit != null)
        {
            ((BaseUnit)unit).updateStatusContainer(statusContainer, stack);
        }
    }

    public override void tick()
    {
        // the build-up stays until it explodes
    }
}
