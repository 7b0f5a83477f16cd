/*
 * Punishes hits on the unit's shield. Start marks the effect positive and subscribes to the unit's
 * ShieldAttacked event. shieldAttacked passes the current stack count on as radioactive stacks to
 * a living attacker other than the unit itself. Both effectEnded and OnDestroy unsubscribe again.
 */
using System;
using TbsFramework.Units;
using UnityEngine;

/// <summary>
/// Poisoned shield: whoever hits the unit's shield gets as many stacks of radioactive as this has.
/// Loses a stack each turn.
/// </summary>
public class PoisonedShieldTick : BaseStatusEffect
{
    public override void Start()
    {
        base.Start();
        statusType = StatusType.Positive;
        unit.ShieldAttacked += shieldAttacked;
    }

    public void shieldAttacked(object sender, AttackEventArgs e)
    {
        if (this == null || stack <= 0)
        {
            return;
        }

        if (e.Attacker == null || e.Attacker == unit || e.Attacker.currentArmor <= 0)
        {
            return;
        }

        var radioactive = e.Attacker.gameObject.GetComponentInChildren<RadioactiveTick>();
        if (radioactive == null)
        {
            radioactive = (RadioactiveTick)tickManager.addStatus(e.Attacker, "radioactivetick");
            // A radioactive effect created here skips its first tick, so the attacker takes no
            // damage from it at that first turn end.
            radioactive.skipTurn = true;
        }
        radioactive.addStack(stack);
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
}
