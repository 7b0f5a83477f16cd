using System;
using TbsFramework.Units;
using UnityEngine;

/// <summary>
/// Reflect: when an attack hits the unit's shield, the attacker takes damage equal to the stacks.
/// Lasts the battle; reflected damage is not reflected again.
/// </summary>
public class ReflectTick : BaseStatusEffect
{
    private static bool reflecting;

    public override void Start()
    {
        base.Start();
        statusType = StatusType.Positive;
        unit.ShieldAttacked += shieldAttacked;
    }

    public void shieldAttacked(object sender, AttackEventArgs e)
    {
        if (this == null || reflecting || stack <= 0)
        {
            return;
        }

        if (e.Attacker == null || e.Attacker == unit || e.Attacker.currentArmor <= 0)
        {
            return;
        }

        reflecting = true;
        try
        {
            SoundEffectManager.instance.shieldUp();
            e.Attacker.DefendHandler(unit, getAttackDamage(e.Attacker, stack), AttackType.OTHER, false);
        }
        finally
        {
            reflecting = false;
        }
    }

    public override void effectEnded()
    {
        base.effectEnded();
        if (unit != null)
        {
            unit.ShieldAttacked -= shieldAttacked;
        }
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        if (unit != null)
        {
            unit.ShieldAttacked -= shieldAttacked;
        }
    }

    public override void turnEnded(object sender, EventArgs e)
    {
        // do not remove at the end of turn
    }
}
