using System;
using TbsFramework.Units;
using UnityEngine;

/// <summary>
/// Shield disabled: the unit's shield drops to zero and it cannot gain shield while the effect lasts
/// (one stack per turn of the unit).
/// </summary>
public class ShieldDisabledTick : BaseStatusEffect, CardShieldModifierInterface
{
    public override void Start()
    {
        base.Start();
        // Subscribed before the first drop, so gains from then on are undone as well.
        unit.ShieldReplinished += onShieldReplenished;
        dropShield();
    }

    private void dropShield()
    {
        if (unit != null && unit.currentShield > 0)
        {
            // Replenishing by minus the current shield lands exactly on zero, e.g. 7 + (-7).
            unit.replenishShield(-unit.currentShield);
        }
    }

    // what a card, artifact or mod still gives is taken away again
    private void onShieldReplenished(object sender, ShieldReplenishedArgs e)
    {
        if (this == null || stack <= 0)
        {
            return;
        }

        // Only positive replenishments are undone, so dropShield's own negative call does not
        // start another drop.
        if (e.ShieldVal > 0)
        {
            dropShield();
        }
    }

    public int shieldGainModifier(int shieldGain, Unit actorUnit, Unit targetUnit, Card card)
    {
        if (targetUnit != unit || stack <= 0)
        {
            return 0;
        }

        // Cancels the whole gain for this unit only, e.g. a gain of 5 gets -5; other targets get
        // 0.
        return -shieldGain;
    }

    public override void effectEnded()
    {
        base.effectEnded();
        if (unit != null)
        {
            // Unsubscribed here and in OnDestroy; removing a handler that is not attached does
            // nothing.
            unit.ShieldReplinished -= onShieldReplenished;
        }
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        if (unit != null)
        {
            unit.ShieldReplinished -= onShieldReplenished;
        }
    }
}
