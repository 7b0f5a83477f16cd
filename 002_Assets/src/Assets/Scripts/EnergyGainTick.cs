/*
 * Supplies a fixed energy value through playerEnergyModifier and spends one stack each player
 * turn, but only after that value has been requested.
 */
using System;
using System.Collections;
using UnityEngine;

public class EnergyGainTick : BaseStatusEffect, PlayerEnergyModifierInterface
{
    public int energyGain;

    public bool effectApplied;

    public override void Start()
    {
        base.Start();

        cellGridManager.PlayerTurnStarted += PlayerTurnStarted;
    }


    public override void turnEnded(object sender, EventArgs e)
    {
        
    }

    protected virtual void OnDestroy()
    {
        
        base.OnDestroy();
        
        cellGridManager.PlayerTurnStarted -= PlayerTurnStarted;
    }

    public void PlayerTurnStarted(object sender, EventArgs e)
    {
       // Every turn start launches another waiting coroutine.
       StartCoroutine(killMe());
    }
    
    IEnumerator killMe()
    {
        while (!effectApplied)
        {
            // Polls every 0.2 s until playerEnergyModifier has set effectApplied.
            yield return new WaitForSeconds(.2f);
        }

        effectApplied = false;
        tick();

    }
    
    #region playerEnergyModifierInterface
    
    public int playerEnergyModifier(int energyGain)
    {
        effectApplied = true;
        // The incoming value is ignored and the configured energyGain is returned.
        return this.energyGain;
    }

    #endregion
}
