/*
 * Makes every turret act with a value of 2. While targeting is active, it highlights the cells
 * within radius 2 of each turret. GetBoardDryRun projects the same radius-2 areas for preview.
 * Start subscribes the highlight handlers to the targeting events, so the preview areas follow the
 * turrets present when targeting begins.
 */
using System.Collections.Generic;
using System.Linq;
using TbsFramework.Cells;
using TbsFramework.Units;
using Unity.VisualScripting;
using UnityEngine;

public class TurretSurge : Card
{
    public override void Start()
    {
        base.Start();
        targeting.OnTargetingStarted += OnTargetingStarted;
        targeting.OnTargetingStopped += OnTargetingStopped;
    }

    void OnTargetingStopped(object sender, System.EventArgs e)
    {
        // Cells[0] is only used to reach the grid-wide dehighlight helper, so the grid is assumed
        // to have at least one cell.
        cellGrid.Cells[0].deHighlightArea(cellGrid.Cells);
    }

    void OnTargetingStarted(object sender, System.EventArgs e)
    {
        // A HashSet merges overlapping turret areas, so a cell near two turrets is highlighted
        // once.
        var targetableList = new HashSet<Cell>();

        foreach (Turret u in cellGrid.GetTurrets())
        {
            // Each turret's cell is cast to Hexagon to get the cells within radius 2.
            targetableList.AddRange(((Hexagon)u.Cell).GetCellsInRadius(u.Cell, cellGrid.Cells, 2));
        }
        cellGrid.Cells[0].highlightArea(targetableList.ToList());
    }

    public override void cardAction()
    {
        base.cardAction();
        addHeatCost();
        // The ToArray snapshot and null check protect the loop if turrets are removed or destroyed
        // while acting.
        foreach (Turret u in cellGrid.GetTurrets().ToArray())
        {
            if (u != null)
            {
                u.act(2);
            }

        }
    }
    public override List<ProjectionStats> GetBoardDryRun()
    {
        var projections = new List<ProjectionStats>();
        foreach (Turret u in cellGrid.GetTurrets().ToArray())
        {
            if (u != null)
            {
                // The radius 2 and value 2 here match the act(2) call in cardAction, so the
                // preview agrees with the actual effect.
                projections.AddRange(u.GetProjectionWithValue(((Hexagon)u.Cell).GetCellsInRadius(u.Cell, cellGrid.Cells, 2), 2));
            }

        }
        return projections;
    }
    public override bool ConditionMet()
    {
        // The card is only usable while the grid has a turret.
        return (cellGrid.GetTurrets().Count > 0);
    }
    public override void applyDamage(object sender, System.EventArgs e)
    {
    }
    public override void upgradeCard()
    {
        base.upgradeCard();
        // When upgraded, the card stays in hand after being played.
        cardRemainsInHand = true;
    }

    public override CardType getCardType()
    {
        return CardType.TECH;
    }

    public override CardRarity getCardRarity()
    {
        return CardRarity.COMMON;
    }
    public override CardFaction GetCardFaction()
    {
        return CardFaction.CANNON_WARRIORS;
    }
}
