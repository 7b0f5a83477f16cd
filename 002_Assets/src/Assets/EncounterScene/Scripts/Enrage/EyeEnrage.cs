/*
 * Counts down turnsTillEnrage at each turn end whose current player number is 0, and enrages once
 * the count reaches zero; with the default of 2, that happens after two such turn ends.
 */
using UnityEngine;

public class EyeEnrage : EnrageBase
{

    public int turnsTillEnrage = 2;

    protected override void Start()
    {
        base.Start();
    }

    public void onTurnEnd(object sender, System.EventArgs e)
    {
        if (enraged)
        {
            return;
        }

        if (cellGridManager.CurrentPlayerNumber == 0)
        {
            turnsTillEnrage -= 1;
        }

        if (turnsTillEnrage <= 0)
        {
            enrage();
        }
    }


    void Update()
    {

    }

    
}
