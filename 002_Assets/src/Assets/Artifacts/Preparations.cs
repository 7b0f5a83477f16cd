/*
 * Grants +3 to the unit's max heat modifier after an enemy turn in which the unit was not
 * attacked, and takes it back when the player's following turn ends. unitAttacked raises
 * unitTookDamage and EnemyTurnEnded reads it. PlayerTurnEnded reverts the bonus and clears the
 * flag, so each enemy turn is judged only on attacks made after the last player turn ended.
 */
using System;
using TbsFramework.Units;
using DG.Tweening;
using UnityEngine;

//Preparations artifact, at the end of the enemy turn if the player's unit didn't take damage, adds 3 to the player's unit max heat capacity which is reverted at the end of the player's next turn.
public class Preparations : ArtifactBase
{
    private bool unitTookDamage;
    /// <summary>
    /// Remembers that the +3 is in place, so the revert happens only when it was added.
    /// </summary>
    private bool addedMaxHeat;
    public override void Initialize()
    {
        base.Initialize();
        unit.UnitAttacked += unitAttacked;
        gameManager.cellGridManager.PlayerTurnEnded += PlayerTurnEnded;
        ReferenceManager.instance.endturnManager.OnActivateEnemyEndOfTurnArtifactEffect += EnemyTurnEnded;

    }
    private void OnDestroy()
    {
        if(unit != null)
            unit.UnitAttacked -= unitAttacked;

        if (gameManager != null && gameManager.cellGridManager != null)
            gameManager.cellGridManager.PlayerTurnEnded -= PlayerTurnEnded;

        if (ReferenceManager.instance.endturnManager != null)
            ReferenceManager.instance.endturnManager.OnActivateEnemyEndOfTurnArtifactEffect -= EnemyTurnEnded;
    }
    public void unitAttacked(object sender, AttackEventArgs e)
    {
        if(!isActive()) return;
        if (e.Defender == unit)
        {
            unitTookDamage = true;
        }
    }

    public void PlayerTurnEnded(object sender, EventArgs e)
    {
        if(!isActive()) return;
        if (addedMaxHeat)
        {
            logger.Info("Reverting heat capacity");
            ((BaseUnit) unit).maxHeatMod -= 3;
            addedMaxHeat = false;
        }
        // Cleared here rather than at enemy end of turn, so attacks during the coming enemy turn
        // are counted from a clean state.
        unitTookDamage = false;

    }

    public void EnemyTurnEnded(object sender, EventArgs e)
    {
        if(!isActive()) return;
        if (!unitTookDamage)
        {
            if(!isActive()) return;
            logger.Info("Unit wasn't attacked, adding heat capacity");
            addedMaxHeat = true;
            ((BaseUnit) unit).maxHeatMod += 3;
            popupName();
        }
    }
}
