/*
 * Gives the owning unit +1 card damage on a turn that follows a turn in which it did not move.
 * Moves set unitMoved, turn end derives applyEffect from it, and turn start clears unitMoved and
 * shows the name when the bonus is live. The damage pipeline reads the bonus through
 * damageModifier and CanTrigger, which only apply to this artifact's own unit.
 */
using System;
using TbsFramework.Units;
using UnityEngine;

public class StationaryFire : ArtifactBase, CardDamageModifierInterface
{
    public bool unitMoved = false;
    public bool applyEffect = false;
    /// <summary>
    /// Flat amount that damageModifier adds while applyEffect holds.
    /// </summary>
    private int addedDamage = 1;
    
    
    public override void Initialize()
    {
        base.Initialize();

        unit.UnitMoved += UnitOnUnitMoved;
        gameManager.cellGridManager.PlayerTurnStarted += turnStarted;
        gameManager.cellGridManager.PlayerTurnEnded += CellGridManagerOnPlayerTurnEnded;
    }

    private void OnDestroy()
    {
        if (unit != null)
        {
            unit.UnitMoved -= UnitOnUnitMoved;
        }
        
        if (gameManager != null && gameManager.cellGridManager != null)
        {
            gameManager.cellGridManager.PlayerTurnEnded -= CellGridManagerOnPlayerTurnEnded;
            gameManager.cellGridManager.PlayerTurnStarted -= turnStarted;
        }
    }

    private void CellGridManagerOnPlayerTurnEnded(object sender, EventArgs e)
    {
        if (!isActive())
        {
            return;
        }

        // applyEffect stays set for the whole next turn, until the following turn end recomputes
        // it, so moving mid-turn does not cancel a bonus already earned.
        applyEffect = !unitMoved;
    }

    private void UnitOnUnitMoved(object sender, MovementEventArgs e)
    {
        if (!isActive())
        {
            return;
        }

        unitMoved = true;
    }

    public void turnStarted(object sender, EventArgs e)
    {
        if (!isActive())
        {
            return;
        }

        unitMoved = false;
        if (applyEffect)
        {
            popupName();
        }
    }

    /// <summary>
    /// Returns an amount to add to damage, not a multiplier: 1 when active, the actor is this unit
    /// and the bonus is earned, otherwise 0. The damage, target and card arguments are not read.
    /// </summary>
    public int damageModifier(int damage, Unit actorUnit, Unit targetUnit, Card card)
    {
        if (!isActive()) {
            return 0;
        }
        if (actorUnit != unit) {
            return 0;
        }
        
        if (!applyEffect)
        {
            return 0;
        }

        return addedDamage;
    }

    /// <summary>
    /// Uses the same conditions as damageModifier, so the two report the bonus consistently.
    /// </summary>
    public override bool CanTrigger(Targeting targeting)
    {
        if (!isActive()) {
            return false;
        }
        if (targeting.actorUnit != unit)
        {
            return false;
        }
        return applyEffect;
    }

    void Update()
    {
        
    }
}
