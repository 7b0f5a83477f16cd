/*
 * Sets its unit's minimumArmorOverride flag while the effect exists and clears it when the effect
 * ends or is destroyed.
 */
using UnityEngine;

public class DeathlessTick : BaseStatusEffect
{
    public override void Start()
    {
        base.Start();
        unit.minimumArmorOverride = true;
    }

    public override void effectEnded()
    {
        base.effectEnded();
        unit.minimumArmorOverride = false;
    }
    
    public void OnDestroy()
    {
        base.OnDestroy();
        // The unit may already be gone here.
        if (unit == null)
        {
            return;
        }
        unit.minimumArmorOverride = false;
    }


}
