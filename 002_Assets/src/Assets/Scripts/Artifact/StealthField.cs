/*
 * At the end-of-turn artifact step, puts into stealth every friendly unit that stands on a cell
 * neighbouring the owning unit's cell, then shows the artifact name. The cell grid comes from
 * ReferenceManager and is cached at Initialize.
 */
using System;
using TbsFramework.Cells;
using TbsFramework.Grid;
using TbsFramework.Units;
using UnityEngine;

public class StealthField : ArtifactBase
{
    CellGrid cellGrid;

    public override void Initialize()
    {
        base.Initialize();
        cellGrid = ReferenceManager.instance.cellGrid;
        ReferenceManager.instance.endturnManager.OnActivatePlayerEndOfTurnArtifactEffect += turnEnded;
    }

    private void OnDestroy()
    {
        if (ReferenceManager.instance.endturnManager != null)
        {
            ReferenceManager.instance.endturnManager.OnActivatePlayerEndOfTurnArtifactEffect -= turnEnded;
        }
    }

    public void turnEnded(object sender, EventArgs e)
    {
        if (!isActive())
        {
            return;
        }

        var unitNeighbours = unit.Cell.GetNeighbours(cellGrid.Cells);
        // ToArray copies the friendly list before enterStealth runs on each unit.
        var friendlies = cellGrid.GetPlayerFriendlies().ToArray();
        foreach (var friend in friendlies)
        {
            // Friendlies are matched by their cell against the neighbour cells, not by distance.
            if (!unitNeighbours.Contains(friend.Cell))
            {
                continue;
            }
            logger.Info("Entering stealth for unit : " +friend.name);
            friend.enterStealth();
        }

        popupName();
    }

    public override Card.CardFaction GetArtifactFaction()
    {
        return Card.CardFaction.STELLARIUM_UNION;
    }

    public override Card.CardRarity getArtifactRarity()
    {
        return Card.CardRarity.EPIC;
    }
}
