/*
 * After the owning unit finishes a move that used its full movement, puts one LockOn stack on each
 * attackable unit next to it whose PlayerNumber is 1. Initialize caches the grid from
 * ReferenceManager and hooks the unit's move-finished event, and OnDestroy unhooks it.
 */
using TbsFramework.Grid;

public class Recon : ArtifactBase
{
    private CellGrid cellGrid;

    public override void Initialize()
    {
        base.Initialize();
        cellGrid = ReferenceManager.instance.cellGrid;
        unit.UnitMoveFinished += UnitMoveFinished;
    }

    private void OnDestroy()
    {
        if (unit != null)
        {
            unit.UnitMoveFinished -= UnitMoveFinished;
        }
    }

    public void UnitMoveFinished(object sender, System.EventArgs e)
    {
        if (isActive() == false)
        {
            return;
        }

        if (unit.fullyMovedThisTurn)
        {
            var neighbours = unit.Cell.GetNeighbours(cellGrid.Cells);
            var allAttackableUnits = cellGrid.GetAllAttackableUnits(false);
            // ToArray takes a copy, so the loop does not run over the live collection while
            // statuses are being added.
            foreach (var u in allAttackableUnits.ToArray())
            {
                if (neighbours.Contains(u.Cell) && u.PlayerNumber == 1)
                {
                    var tick = u.gameObject.GetComponentInChildren<LockOnTick>();
                    if (tick == null)
                    {
                        tick = (LockOnTick)tickManager.addStatus(u, "lockontick");
                    }
                    tick.addStack(1);
                }
            }
            // Runs once per qualifying move, even when no neighbour was marked.
            popupName();
        }
    }

    public override Card.CardFaction GetArtifactFaction()
    {
        return Card.CardFaction.COUNTER_HORROR;
    }

    public override Card.CardRarity getArtifactRarity()
    {
        return Card.CardRarity.COMMON;
    }
}
