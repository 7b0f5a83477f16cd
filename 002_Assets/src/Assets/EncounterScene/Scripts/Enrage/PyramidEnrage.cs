/*
 * Listens for unit add and destroy events, but shouldEnrage returns false. So potentialEnrage
 * never enrages, and onUnitAdded calls stopEnrage whenever the unit is enraged. This class only
 * ends an enrage set through EnrageBase or other callers.
 */
using UnityEngine;

public class PyramidEnrage : EnrageBase
{
    protected override void Start()
    {
        base.Start();
    }

    bool shouldEnrage()
    {
        return false;
    }

    public void onUnitDestroyed(object sender, System.EventArgs e)
    {
        if (unit == null || enraged)
        {
            return;
        }

        Invoke("potentialEnrage", 0.5f);
    }

    public void onUnitAdded(object sender, System.EventArgs e)
    {
        if (unit == null || !enraged)
        {
            return;
        }

        if (!shouldEnrage())
        {
            stopEnrage();
        }
    }

    public void potentialEnrage()
    {
        if (shouldEnrage())
        {
            enrage();
        }
    }

    void Update()
    {

    }

    
}
