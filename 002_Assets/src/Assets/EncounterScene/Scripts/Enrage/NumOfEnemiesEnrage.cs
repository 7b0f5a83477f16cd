/*
 * Enrages the unit when the grid holds at most numOfEnmiesCondition enemy units. It checks at
 * start and half a second after any unit is destroyed, and an added unit that lifts the count
 * above the limit ends the enrage.
 */
using UnityEngine;

public class NumOfEnemiesEnrage : EnrageBase
{
    public int numOfEnmiesCondition = 1;
    protected override void Start()
    {
        base.Start();

        cellGridManager.UnitAdded += onUnitAdded;
        cellGridManager.UnitDestroyed += onUnitDestroyed;
        if (!enraged && shouldEnrage())
        {
            enrage();
        }
    }

    bool shouldEnrage()
    {
        if (cellGridManager.GetPlayerEnemyUnits().Count <= numOfEnmiesCondition)
        {
            return true;
        }

        return false;
    }

    public void onUnitDestroyed(object sender, System.EventArgs e)
    {
        if (unit == null || enraged)
        {
            return;
        }

        // Unity's Invoke calls potentialEnrage by name half a second later, and potentialEnrage
        // re-checks the flag at that point.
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
        if (!enraged && shouldEnrage())
        {
            enrage();
        }
    }

    void Update()
    {

    }

    
}
