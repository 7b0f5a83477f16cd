/*
 * Gives the artifact's unit 2 extra movement points in a turn that follows one in which it did not
 * move. unitMoved tracks movement within the current turn, and the turn-end handler turns it into
 * applyEffect. movementPointsModifier pays out the bonus while CurrentPlayerNumber is 0.
 */
using TbsFramework.Units;

public class KineticStorage : ArtifactBase, UnitMovementModifierInterface
{
    public bool unitMoved = false;
    public bool applyEffect = false;
    int extendedRange = 2;

    public override void Initialize()
    {
        base.Initialize();

        unit.UnitMoved += UnitOnUnitMoved;
        gameManager.cellGridManager.PlayerTurnStarted += turnStarted;
        gameManager.cellGridManager.PlayerTurnEnded += CellGridManagerOnPlayerTurnEnded;
    }

    void OnDestroy()
    {
        if (unit != null)
        {
            unit.UnitMoved -= UnitOnUnitMoved;
        }

        if (gameManager != null)
        {
            if (gameManager.cellGridManager != null)
            {
                gameManager.cellGridManager.PlayerTurnStarted -= turnStarted;
                gameManager.cellGridManager.PlayerTurnEnded -= CellGridManagerOnPlayerTurnEnded;
            }
        }
    }

    void CellGridManagerOnPlayerTurnEnded(object sender, System.EventArgs e)
    {
        if (!isActive())
        {
            return;
        }

        // Example: if the unit stays put this turn, applyEffect becomes true and the next turn
        // returns +2. If the unit then moves, the bonus lasts until that turn ends.
        applyEffect = !unitMoved;
    }

    void UnitOnUnitMoved(object sender, MovementEventArgs e)
    {
        if (!isActive())
        {
            return;
        }

        unitMoved = true;
    }

    public void turnStarted(object sender, System.EventArgs e)
    {
        if (!isActive())
        {
            return;
        }

        // Reset at each turn start, so only movement in the current turn counts.
        unitMoved = false;
    }

    public float movementPointsModifier(float movementPoints, Unit actorUnit)
    {
        if (!isActive())
        {
            return 0.0f;
        }

        if (actorUnit == unit && applyEffect && gameManager.cellGridManager.CurrentPlayerNumber == 0)
        {
            return extendedRange;
        }

        return 0.0f;
    }
}
