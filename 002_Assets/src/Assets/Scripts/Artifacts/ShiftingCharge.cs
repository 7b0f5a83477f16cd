/*
 * Grants a charge stack at the start of the next turn after a turn with enough movement. Each
 * finished move adds the grid distance from its start cell to its end cell to hexesMoved. At the
 * player's turn end, a total of 4 or more sets applyEffect. At the next player turn start, that
 * flag adds one ChargeTick stack, and then both values are cleared.
 */
using TbsFramework.Units;

public class ShiftingCharge : ArtifactBase
{
    public int hexesMoved;
    public bool applyEffect;

    public override void Initialize()
    {
        base.Initialize();
        unit.UnitMoveFinished += UnitOnUnitMoved;
        gameManager.cellGridManager.PlayerTurnEnded += turnEnded;
        gameManager.cellGridManager.PlayerTurnStarted += turnStarted;
    }

    private void OnDestroy()
    {
        if (unit != null)
        {
            unit.UnitMoveFinished -= UnitOnUnitMoved;
        }

        if (gameManager != null && gameManager.cellGridManager != null)
        {
            gameManager.cellGridManager.PlayerTurnEnded -= turnEnded;
            gameManager.cellGridManager.PlayerTurnStarted -= turnStarted;
        }
    }

    public void turnEnded(object sender, System.EventArgs e)
    {
        if (isActive() == false)
        {
            return;
        }

        if (hexesMoved >= 4 && isActive())
        {
            logger.Info("No movement, adding charge next turn");
            applyEffect = true;
        }
    }

    private void UnitOnUnitMoved(object sender, MovementEventArgs e)
    {
        if (isActive() == false)
        {
            return;
        }

        // Adds the distance between the origin cell and the cell the unit ended on, so two moves
        // of 2 and 3 give 5 and qualify.
        hexesMoved += unit.Cell.GetDistance(e.OriginCell);
    }

    public void turnStarted(object sender, System.EventArgs e)
    {
        if (isActive() == false)
        {
            return;
        }

        if (applyEffect && isActive())
        {
            var tick = unit.GetComponentInChildren<ChargeTick>();
            if (tick == null)
            {
                tick = (ChargeTick)tickManager.addStatus(unit, "chargetick");
            }

            tick.addStack(1);
            popupName();
        }

        // Cleared here so each player turn counts from zero; while the artifact is inactive, the
        // early return skips this reset.
        hexesMoved = 0;
        applyEffect = false;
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
