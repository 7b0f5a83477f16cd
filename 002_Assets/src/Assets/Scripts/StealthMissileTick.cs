using System;
using TbsFramework.Units;
using UnityEngine;

/// <summary>
/// Stealth missiles: a missile fired from stealth does not give the ship away; each such shot spends a stack.
/// Lasts until spent.
/// </summary>
public class StealthMissileTick : BaseStatusEffect
{
    private int exitedStealthFrame = -1;

    public override void Start()
    {
        base.Start();
        statusType = StatusType.Positive;
        unit.UnitExitStealth += unitExitStealth;
        unit.UnitFired += unitFired;
    }

    // a shot leaves stealth just before it is reported as fired
    private void unitExitStealth(object sender, EventArgs e)
    {
        exitedStealthFrame = Time.frameCount;
    }

    private void unitFired(object sender, FiredEventArgs e)
    {
        if (this == null || stack <= 0 || unit == null)
        {
            return;
        }

        // Only a missile shot that left stealth in this same frame counts. A stealth exit in
        // another frame, or any other attack type, spends nothing.
        if (e.AttackType != AttackType.MISSILE || exitedStealthFrame != Time.frameCount)
        {
            return;
        }

        // Cleared, so a later shot counts only if it leaves stealth again.
        exitedStealthFrame = -1;
        // Stealth is restored before the stack is spent, so the ship is hidden again after the
        // shot.
        unit.enterStealth();
        tick();
        OnStackRemoved?.Invoke(this, EventArgs.Empty);
    }

    public override void effectEnded()
    {
        base.effectEnded();
        unsubscribe();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        unsubscribe();
    }

    private void unsubscribe()
    {
        if (unit != null)
        {
            unit.UnitExitStealth -= unitExitStealth;
            unit.UnitFired -= unitFired;
        }
    }

    public override void turnEnded(object sender, EventArgs e)
    {
        // spent by missiles, not by the turns
    }
}
