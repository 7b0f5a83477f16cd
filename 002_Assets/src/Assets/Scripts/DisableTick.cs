/*
 * Disables its unit's ship and marks it disabled this turn on Start; effectEnded clears that mark.
 */
using UnityEngine;

public class DisableTick : BaseStatusEffect
{
    public override void Start()
    {
        base.Start();
        unit.disabledThisTurn = true;
        unit.disableShip();
    }

    public override void effectEnded()
    {
        base.effectEnded();
        unit.disabledThisTurn = false;
    }
    
}
