/*
 * Adds 1 to the value of any turret standing next to the owning unit, and 0 otherwise, through the
 * TurretModifierInterface modifier.
 */
using TbsFramework.Grid;
using UnityEngine;

public class Reinforcer : ArtifactBase, TurretModifierInterface
{
    private CellGrid cellGrid;

    public override void Initialize()
    {
        base.Initialize();
        cellGrid = GameObject.Find("CellGrid")?.GetComponent<CellGrid>();
    }

    public override Card.CardFaction GetArtifactFaction()
    {
        return Card.CardFaction.CANNON_WARRIORS;
    }

    public override Card.CardRarity getArtifactRarity()
    {
        return Card.CardRarity.RARE;
    }

    public int modifier(Turret turret)
    {
        if (isActive() == false)
        {
            return 0;
        }

        var neighbours = unit.Cell.GetNeighbours(cellGrid.Cells);
        logger.Info("");
        // Adjacency is tested against the neighbours of the unit's current cell, so moving the
        // unit changes which turrets are buffed. The name popup shows on every buffed call.
        if (neighbours.Contains(turret.Cell))
        {
            logger.Info("Buffing Turret because it's near by");
            popupName();
            return 1;
        }

        return 0;
    }
}
