/*
 * Tracks movement within a turn. The grid's cell-occupied event feeds a list of the units that
 * moved and a per-unit count of cell changes, and the turn-end event empties both. The recorder
 * registers itself in the ReferenceManager on enable and hooks the grid in Start, so the grid must
 * be registered by then.
 */
using System;
using System.Collections.Generic;
using TbsFramework.Cells;
using TbsFramework.Units;
using UnityEngine;

/// <summary>
/// Records the units that changed cell during the current turn, and the cells they crossed, for the artifacts
/// that react to movement.
/// </summary>
public class RecUnitMoved : MonoBehaviour
{
    public List<Unit> unitsMovedThisTurn = new List<Unit>();
    public Dictionary<Unit, int> cellsMovedThisTurn = new Dictionary<Unit, int>();

    private void OnEnable()
    {
        ReferenceManager.instance.recUniMoved = this;
    }

    private void Start()
    {
        ReferenceManager.instance.cellGrid.CellOccupied += onCellOccupied;
        ReferenceManager.instance.cellGrid.TurnEnded += onTurnEnded;
    }

    private void OnDestroy()
    {
        if (ReferenceManager.instance.cellGrid != null)
        {
            ReferenceManager.instance.cellGrid.CellOccupied -= onCellOccupied;
            ReferenceManager.instance.cellGrid.TurnEnded -= onTurnEnded;
        }
    }

    private void onCellOccupied(object sender, CellOccupiedArgs e)
    {
        // Occupations without a real move (no unit, no origin, or the same cell) are ignored.
        if (e.unit == null || e.origin == null || e.origin == e.destination)
        {
            return;
        }
        if (!unitsMovedThisTurn.Contains(e.unit))
        {
            unitsMovedThisTurn.Add(e.unit);
        }
        // A missing key leaves moved at 0, so a unit's first move stores 1 and its third stores 3.
        cellsMovedThisTurn.TryGetValue(e.unit, out int moved);
        cellsMovedThisTurn[e.unit] = moved + 1;
    }

    public bool hasMovedThisTurn(Unit unit)
    {
        return unitsMovedThisTurn.Contains(unit);
    }

    private void onTurnEnded(object sender, EventArgs e)
    {
        unitsMovedThisTurn.Clear();
        cellsMovedThisTurn.Clear();
    }
}
