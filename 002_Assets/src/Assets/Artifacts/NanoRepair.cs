/*
 * Repairs 2 armor on the owning unit at the end of each enemy turn in which its armor was not hit,
 * up to MAX_ALLOWED times per match. The ArmorAttacked handler raises the armorAttacked flag, and
 * turnEnded reads it and then clears it. GameEnded resets the use counter and the consumed state
 * for the next match.
 */
using System;
using DG.Tweening;
using UnityEngine;

//Nano repair artifact, at the end of an enemy turn, if the player's unit didn't take armor damage repair its armor by 2. limited times per match.
public class NanoRepair : ArtifactBase
{
    /// <summary>
    /// Use cap: when counter reaches it, the artifact is marked consumed.
    /// </summary>
    private int MAX_ALLOWED = 3;

    public bool armorAttacked;
    
    public override void Initialize()
    {
        base.Initialize();
        unit.ArmorAttacked += ArmorAttacked;
        ReferenceManager.instance.endturnManager.OnActivateEnemyEndOfTurnArtifactEffect += turnEnded;

        //add GameEnded event from cell grid
        gameManager.cellGridManager.GameEnded += GameEnded;
    }

    private void OnDestroy()
    {
        if(unit != null)
            unit.ArmorAttacked -= ArmorAttacked;

        if (ReferenceManager.instance.cellGrid != null)
            ReferenceManager.instance.cellGrid.GameEnded -= GameEnded;

        if (ReferenceManager.instance.endturnManager != null)
            ReferenceManager.instance.endturnManager.OnActivateEnemyEndOfTurnArtifactEffect -= turnEnded;
    }

    private void ArmorAttacked(object sender, EventArgs e)
    {
        if(!isActive()) return;
        armorAttacked = true;
    }

    public void GameEnded(object sender, EventArgs e)
    {
        if(!isActive()) return;
        logger.Info("Resetting consumed");
        resetCounter();
        setConsumed(false);
    }

    public void turnEnded(object sender, EventArgs e)
    {
        if (isActive() && !armorAttacked && counter <= MAX_ALLOWED)
        {
            // A unit already at full armor returns before the counter moves, so a turn with
            // nothing to repair does not spend a use.
            if(unit.currentArmor == unit.maxArmor) return;
            logger.Info("Armor not attacked, healing armor by 2");
            unit.replenishArmor(2);
            armorAttacked = false;
            incrementCounter();
            if(counter == MAX_ALLOWED) setConsumed(true);
            popupName();
        }
        // Cleared on every enemy end of turn, so the next enemy turn is judged only on its own
        // hits.
        armorAttacked = false;
    }
}
