/*
 * Keeps the unit enraged while the grid has three or more enemy units and calms it otherwise. It
 * re-checks at start, on each added unit, and half a second after each destroyed unit.
 */
using UnityEngine;

public class PyramidHexCasterEnrage : EnrageBase
{

    protected override void Start()
    {
        base.Start();

        cellGridManager.UnitAdded += onUnitAdded;
        cellGridManager.UnitDestroyed += onUnitDestroyed;
        CheckEnrage();
    }

    void CheckEnrage()
    {
        if (cellGridManager.GetPlayerEnemyUnits().Count >= 3)
        {
            if (!enraged) enrage();
        }
        else
        {
            // stopEnrage returns early when the unit is not enraged, so calling it without a guard
            // is harmless.
            stopEnrage();
        }
    }

    public void onUnitDestroyed(object sender, System.EventArgs e)
    {
        if (unit == null)
        {
            return;
        }

        Invoke("potentialEnrage", 0.5f);
    }

    private void potentialEnrage()
    {
        CheckEnrage();
    }

    public void onUnitAdded(object sender, System.EventArgs e)
    {
        if (unit == null)
        {
            return;
        }

        CheckEnrage();
    }

    void Update()
    {

    }


}
