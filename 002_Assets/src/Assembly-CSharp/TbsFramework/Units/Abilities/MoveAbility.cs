/*
 * Drives a unit's move through the turn: OnAbilitySelected or a click on the unit runs
 * ForceCalculate to fill availableDestinations, Display marks those cells, and hovering marks the
 * path to a cell. Clicking a reachable cell stores it in Destination and starts the inherited
 * HumanExecute coroutine. Act checks Destination against the cached set again, so ForceCalculate
 * must have run since the unit last moved. currentPath links OnCellSelected to OnCellDeselected so
 * the hover marks can be put back.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TbsFramework.Cells;
using TbsFramework.Grid;
using UnityEngine;

namespace TbsFramework.Units.Abilities
{
    /// <summary>
    /// Moves the unit to Destination along the shortest path; shows the reachable cells while selected.
    /// </summary>
    public class MoveAbility : Ability
    {
        public Cell Destination;
        /// <summary>
        /// Cells the unit can reach, replaced by ForceCalculate; it starts empty, so until then
        /// CanPerform is false and cell clicks do nothing.
        /// </summary>
        public HashSet<Cell> availableDestinations = new HashSet<Cell>();
        /// <summary>
        /// Path last marked by OnCellSelected; null after a click, so OnCellDeselected then leaves
        /// the cells alone.
        /// </summary>
        private IList<Cell> currentPath;

        public override IEnumerator Act(CellGrid cellGrid)
        {
            // With no points, no destination, or a cell outside the cached set, the unit stays
            // put, but Destination is still cleared below.
            if (UnitReference.MovementPoints > 0 && Destination != null && availableDestinations.Contains(Destination))
            {
                var path = UnitReference.FindPath(cellGrid.Cells, Destination);
                UnitReference.Move(Destination, path);
                // Waits one frame at a time until the unit stops moving; the null check ends the
                // loop if the unit is destroyed mid-move.
                while (UnitReference != null && UnitReference.IsMoving)
                {
                    yield return null;
                }
            }
            // Cleared so that running Act again without a new click moves nothing.
            Destination = null;
            yield return null;
        }

        public void ForceCalculate(CellGrid cellGrid)
        {
            // Paths are cached first, then availableDestinations is replaced with a new set from
            // the unit.
            UnitReference.CachePaths(cellGrid.Cells);
            availableDestinations = UnitReference.GetAvailableDestinations(cellGrid.Cells);
        }

        public override void Display(CellGrid cellGrid)
        {
            // With no movement points left nothing is marked, even if the set still holds cells.
            if (UnitReference.MovementPoints > 0)
            {
                foreach (var cell in availableDestinations)
                {
                    cell.MarkAsReachable();
                }
            }
        }

        public override void OnUnitClicked(Unit unit, CellGrid cellGrid)
        {
            if (unit == UnitReference)
            {
                ForceCalculate(cellGrid);
                Display(cellGrid);
            }
        }

        public override void OnCellClicked(Cell cell, CellGrid cellGrid)
        {
            if (availableDestinations.Contains(cell))
            {
                // the player's move can be undone until something else happens
                ReferenceManager.instance.undoManager.saveCheckPoint();
                Destination = cell;
                // Drops the hover path so a later deselect does not repaint it while the unit
                // moves.
                currentPath = null;
                StartCoroutine(HumanExecute(cellGrid));
            }
        }

        public override void OnCellSelected(Cell cell, CellGrid cellGrid)
        {
            if (UnitReference.MovementPoints > 0 && availableDestinations.Contains(cell))
            {
                currentPath = UnitReference.FindPath(cellGrid.Cells, cell);
                foreach (var c in currentPath)
                {
                    c.MarkAsPath();
                }
            }
        }

        public override void OnCellDeselected(Cell cell, CellGrid cellGrid)
        {
            if (currentPath == null)
            {
                return;
            }
            foreach (var c in currentPath)
            {
                // Path cells that are also destinations go back to the reachable mark; the others
                // lose their mark.
                if (availableDestinations.Contains(c))
                {
                    c.MarkAsReachable();
                }
                else
                {
                    c.UnMark();
                }
            }
        }

        public override void OnAbilitySelected(CellGrid cellGrid)
        {
            ForceCalculate(cellGrid);
        }

        public override void CleanUp(CellGrid cellGrid)
        {
            foreach (var cell in availableDestinations)
            {
                cell.UnMark();
            }
        }

        public override bool CanPerform(CellGrid cellGrid)
        {
            // Needs both movement points and at least one computed destination.
            return UnitReference.MovementPoints > 0 && availableDestinations.Count > 0;
        }
    }
}
