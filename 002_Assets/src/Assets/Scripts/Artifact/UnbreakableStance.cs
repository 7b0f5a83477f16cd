/*
 * Doubles the owning unit's shield at the end-of-turn artifact step if it neither moved nor played
 * a card since the game or turn started. canActivate is set at game start and at each turn start.
 * It is cleared by a move, by a card this unit plays, or after the effect fires.
 */
using System;
using TbsFramework.Units;

public class UnbreakableStance : ArtifactBase
{
    /// <summary>
    /// True while the unit has taken no action this turn.
    /// </summary>
    private bool canActivate = false;

    public override void Initialize()
    {
        base.Initialize();
        gameManager.cellGridManager.PlayerTurnStarted += CellGridManagerOnPlayerTurnStarted;
        gameManager.cellGridManager.GameStarted += CellGridManagerOnGameStarted;
        gameManager.OnCardPlayed += onCardPlayed;
        unit.UnitMoved += UnitOnUnitMoved;
        ReferenceManager.instance.endturnManager.OnActivatePlayerEndOfTurnArtifactEffect += turnEnded;
    }
    private void OnDestroy()
    {
        if (unit != null)
        {
            unit.UnitMoved -= UnitOnUnitMoved;
        }
        
        if (gameManager != null && gameManager.cellGridManager != null) {
            gameManager.cellGridManager.PlayerTurnStarted -= CellGridManagerOnPlayerTurnStarted;
            gameManager.cellGridManager.GameStarted -= CellGridManagerOnGameStarted;
            gameManager.OnCardPlayed -= onCardPlayed;
        }
    }

    private void CellGridManagerOnGameStarted(object sender, EventArgs e)
    {
        if (!isActive())
        {
            return;
        }
        canActivate = true;
    }

    private void UnitOnUnitMoved(object sender, MovementEventArgs e)
    {
        if (!isActive())
        {
            return;
        }
        canActivate = false;
    }

    private void CellGridManagerOnPlayerTurnStarted(object sender, EventArgs e)
    {
        if (!isActive())
        {
            return;
        }
        canActivate = true;
    }

    public void onCardPlayed(object sender, EventArgs e)
    {
        if (!isActive())
        {
            return;
        }
        var args = (CardPlayedArgs)e;
        // Cards played by other units leave the flag unchanged.
        if (args.actorUnit == unit)
        {
            canActivate = false;
        }
    }

    public void turnEnded(object sender, EventArgs e)
    {
        if (!isActive())
        {
            return;
        }

        if (canActivate)
        {
            logger.Info("No actions, doubling shield");
            // Passing currentShield as the base doubles the shield: 5 shield gains 5 more (before
            // any change getShieldGain makes), and 0 shield gains nothing.
            var shieldToGain = getShieldGain(unit.currentShield, unit, unit);
        
            unit.replenishShield(shieldToGain);
            popupName();
            // Cleared so the effect cannot fire again until the next turn start sets the flag.
            canActivate = false;
        }
    }

    public override Card.CardFaction GetArtifactFaction()
    {
        return Card.CardFaction.INDUSTRIALS;
    }

    public override Card.CardRarity getArtifactRarity()
    {
        return Card.CardRarity.RARE;
    }
}
