using System;
using TbsFramework.Units;
using DG.Tweening;
using UnityEngine;

//Missile shield artifact triggers at the end of the turn, if the player's units fired missiles the player's unit gains shield based on their number
public class MissileShield : ArtifactBase
{

    public override void Initialize()
    {
        base.Initialize();
        gameManager.UnitFired += unitFired;
        ReferenceManager.instance.endturnManager.OnActivatePlayerEndOfTurnArtifactEffect += turnEnded;
    }

    private void OnDestroy()
    {
        if(gameManager != null)
            gameManager.UnitFired -= unitFired;

        if (ReferenceManager.instance.endturnManager != null)
            ReferenceManager.instance.endturnManager.OnActivatePlayerEndOfTurnArtifactEffect -= turnEnded;
    }

    //listens when a player's unit fired
    public void unitFired(object sender, FiredEventArgs e){

        //if this artifact wasn't equipped exit the function
        if(!isActive()) return;

        //if it wasn't a missile fired by the player's unit, then exit the function
        if(e.AttackType != AttackType.MISSILE || e.Attacker.PlayerNumber != 0) return; 
        // Counts every missile fired by player 0, not only shots from this artifact's own unit.
        incrementCounter();
    }

    /// <summary>
    /// At the player's end of turn, the missile count since the last reset becomes shield through
    /// getShieldGain. For example, three missiles call getShieldGain(3, unit, unit).
    /// </summary>
    public void turnEnded(object sender, EventArgs e){
        if(!isActive()) return;

        //if the player's unit fired missiles
        if (counter > 0){
            logger.Info("Gain Shield: " + counter);
            var gainShield = getShieldGain(counter, unit, unit);
            unit.replenishShield(gainShield); //increment the player's unit shields
            popupName();
            resetCounter();
        }
    }

    public override Card.CardFaction GetArtifactFaction()
    {
        return Card.CardFaction.ASTRO_MEGACORP;
    }

    public override Card.CardRarity getArtifactRarity()
    {
        return Card.CardRarity.RARE;
    }
}
