/*
 * Enrages the unit when its shield is destroyed and ends the enrage when the shield is
 * replenished, with no stat change beyond the base effects.
 */
using UnityEngine;

public class StarFishEnrage : EnrageBase
{
    protected override void Start()
    {
        base.Start();
    }

    public void onShieldDestroyed(object sender, System.EventArgs e)
    {
        if (unit == null || enraged)
        {
            return;
        }
        enrage();
    }

    public void onShieldReplenished(object sender, System.EventArgs e)
    {
        if (unit == null || !enraged)
        {
            return;
        }
        stopEnrage();
    }
}
