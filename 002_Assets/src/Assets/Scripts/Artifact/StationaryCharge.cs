/*
 * Rewards the owning unit for staying put for a whole turn. A move during the turn sets unitMoved,
 * and turn end turns that into applyEffect. The next turn start then adds one charge stack,
 * creating the ChargeTick status if absent, and clears unitMoved. The handlers depend on the order
 * move, end, start; OnDestroy detaches them from the unit and the cell grid manager.
 */
using System;
using TbsFramework.Units;
using UnityEngine;

public class StationaryCharge : ArtifactBase
{
    /// <summary>
    /// Set by any move of the unit during a turn and cleared at every turn start.
    /// </summary>
    public bool unitMoved = false;
    public bool applyEffect = false;


    public override void Initialize()
    {
        base.Initialize();

        gameManager.cellGridManager.PlayerTurnEnded += turnEnded;
        gameManager.cellGridManager.PlayerTurnStarted += turnStarted;
        unit.UnitMoved += UnitOnUnitMoved;
    }

    private void OnDestroy()
    {
        if (unit != null)
        {
            unit.UnitMoved -= UnitOnUnitMoved;
        }
        
        if (gameManager != null && gameManager.cellGridManager != null)
        {
            gameManager.cellGridManager.PlayerTurnEnded -= turnEnded;
            gameManager.cellGridManager.PlayerTurnStarted -= turnStarted;
        }
    }


    public void turnEnded(object sender, EventArgs e)
    {
        if (!isActive())
        {
            return;
        }

        // This is decided at turn end so that the move flag of the finished turn is read before
        // turnStarted clears it.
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
        
        if (unit == null)
        {
            return;
        }
        if (applyEffect && isActive())
        {
            ChargeTick chargeTick = unit.GetComponentInChildren<ChargeTick>();
            if (chargeTick == null)
            {
                // The status is added only when the unit has none, so stacks build up on a single
                // ChargeTick.
                chargeTick = (ChargeTick)tickManager.addStatus(unit, "chargetick");
            }

            chargeTick.addStack(1);
            popupName();
        }

        unitMoved = false;
    }

    public override Card.CardFaction GetArtifactFaction()
    {
        return Card.CardFaction.STELLARIUM_UNION;
    }

    public override Card.CardRarity getArtifactRarity()
    {
        return Card.CardRarity.RARE;
    }
}
