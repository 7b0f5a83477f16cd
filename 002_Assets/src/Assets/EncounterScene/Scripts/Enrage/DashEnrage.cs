/*
 * Enrages the unit when its shield is destroyed and adds 4 to its attack factor, then undoes both
 * when the shield is replenished. The enraged checks keep the bonus from stacking.
 */
using UnityEngine;

public class DashEnrage : EnrageBase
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

        unit.AttackFactor += 4;
    }

    public void onShieldReplenished(object sender, System.EventArgs e)
    {
        if (unit == null || !enraged)
        {
            return;
        }

        stopEnrage();
        unit.AttackFactor -= 4;
    }
}
