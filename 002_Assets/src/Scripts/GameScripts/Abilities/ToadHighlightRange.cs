/*
 * Highlights, on hover, the hex line from this toad to the first unit its Aggro component reports,
 * and clears that highlight on exit. In board mode both handlers defer entirely to
 * HighlightEnemyRange. Both handlers do nothing while the grid is targeting. The enter handler
 * fills `cellsCurrentlyHighlighted`, and the exit handler reads it to unmark those cells.
 */
using System.Collections.Generic;
using System.Linq;
using TbsFramework.Cells;
using TbsFramework.Grid;
using TbsFramework.Units;
using UnityEngine;
using UnityEngine.EventSystems;

public class ToadHighlightRange : HighlightEnemyRange, IPointerEnterHandler, IPointerExitHandler
{
    public Aggro aggro;
    public Unit unit;
    public bool boardMode;

    public override void Start()
    {
        base.Start();
        aggro = gameObject.GetComponent<Aggro>();
        unit = gameObject.GetComponent<Unit>();
    }

    public override void OnPointerEnter(PointerEventData eventData)
    {
        if (boardMode)
        {
            base.OnPointerEnter(eventData);
            return;
        }

        // If board operations are disabled just return.
        if (this == null || cellGrid == null || cellGrid.isTargeting)
        {
            return;
        }

        if (abilityDescription != null)
        {
            abilityDescription.SetActive(true);
        }

        // Show ship range
        List<Unit> targets = aggro.getAggroedUnit();
        // With no aggroed unit the description panel is shown but no cells are highlighted.
        if (targets.Count == 0)
        {
            return;
        }
        Unit target = targets[0];

        // A new list on each enter means exit unmarks only the cells from the latest hover.
        cellsCurrentlyHighlighted = new List<Cell>();
        List<Vector3> lines = ((Hexagon)unit.Cell).cubeLineDraw((Hexagon)unit.Cell, (Hexagon)target.Cell);

        // Each grid cell is kept if its cube coordinate appears among the points of the line drawn
        // between the two cells.
        foreach (Cell c in cellGrid.Cells)
        {
            if (lines.Contains(((Hexagon)c).CubeCoord))
            {
                cellsCurrentlyHighlighted.Add(c);
            }
        }
        baseUnit.Cell.highlightArea(cellsCurrentlyHighlighted);
    }

    public override void OnPointerExit(PointerEventData eventData)
    {
        if (boardMode)
        {
            base.OnPointerExit(eventData);
            return;
        }

        // If board operations are disabled just return.
        if (this == null || cellGrid == null || cellGrid.isTargeting)
        {
            return;
        }
        if (abilityDescription != null)
        {
            abilityDescription.SetActive(false);
        }

        if (cellsCurrentlyHighlighted != null)
        {
            foreach (Cell c in cellsCurrentlyHighlighted)
            {
                c.UnMark(true);
            }
        }

        // Exit also resets every payload-carrying player ship this unit can attack from its cell
        // to the friendly marking.
        List<Unit> playerUnits = cellGrid.GetPlayerShipUnitsWithPayload()
            .Where(u => baseUnit.IsUnitAttackable(u, baseUnit.Cell))
            .ToList();

        playerUnits.ForEach((u) => u.UnMarkAsReachableEnemyFn());
        playerUnits.ForEach((u) => u.MarkAsFriendly());
    }
}
