/*
 * Enrages the unit while three or more living units named Squid are among the grid's enemy units.
 * It checks at start and on each added unit, and re-checks half a second after a destruction to
 * end the enrage.
 */
using UnityEngine;

public class SquidEnrage : EnrageBase
{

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
        var enemies = cellGridManager.GetPlayerEnemyUnits();
        
        int squidCount = 0;
        foreach (var enemy in enemies)
        {
            if (enemy.destroyed)
                continue;
            
            // Strips the "(Clone)" suffix Unity adds to instantiated objects so they match.
            // Destroyed units are skipped above, so three squids with one destroyed count as two.
            if (enemy.name.Replace("(Clone)", "") == "Squid")
                squidCount++;
        }

        if (squidCount >= 3)
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    public void onUnitDestroyed(object sender, System.EventArgs e)
    {
        if (unit == null || !enraged)
        {
            return;
        }

        Invoke("potentialStopEnrage", 0.5f);
    }

    public void onUnitAdded(object sender, System.EventArgs e)
    {
        if (unit == null || enraged)
        {
            return;
        }
        
        if (shouldEnrage())
        {
            enrage();
        }
    }

    public void potentialStopEnrage()
    {
        if (!shouldEnrage())
        {
            stopEnrage();
        }
    }

    void Update()
    {

    }
}
