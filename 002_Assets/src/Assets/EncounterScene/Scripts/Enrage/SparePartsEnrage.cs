/*
 * Enrages the unit once no other boss remains among the grid's enemy units. The destroy handler is
 * subscribed only when the game starts, and each destruction schedules a check half a second
 * later.
 */
using UnityEngine;

public class SparePartsEnrage : EnrageBase
{
    public int numOfEnmiesCondition = 1;

    protected override void Start()
    {
        base.Start();
        cellGridManager.GameStarted += CellGridManagerOnGameStarted;
    }

    private void CellGridManagerOnGameStarted(object sender, System.EventArgs e)
    {
        cellGridManager.UnitDestroyed += onUnitDestroyed;
    }

    bool shouldEnrage()
    {
        // The loop variable shadows the field, so this.unit names the owner. Example: with a
        // second boss alive this returns false; with only this boss left it returns true.
        foreach (var unit in cellGridManager.GetPlayerEnemyUnits())
        {
            if (((BaseUnit)unit).isBoss && unit != this.unit)
            {
                return false;
            }
        }

        return true;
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
        if (!enraged && shouldEnrage())
        {
            enrage();
        }
    }

    void Update()
    {

    }

    
}
