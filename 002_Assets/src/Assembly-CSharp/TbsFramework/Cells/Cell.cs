/*
 * Abstract base for a battle-grid cell attached to a scene object. It holds the cell's offset
 * position, its taken and obstacle flags, its movement cost and the units standing on it. Pointer
 * and mouse input become CellClicked, CellHighlighted and CellDehighlighted events for any
 * subscriber. Subclasses supply the geometry (distance, neighbours, dimensions) and the visual
 * marks. The empty-neighbour and area-highlight helpers use only those abstract calls, so they
 * work for any cell shape. CellOccupiedArgs describes one unit moving from an origin cell to a
 * destination cell.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TbsFramework.Units;
using UnityEngine;
using UnityEngine.EventSystems;

namespace TbsFramework.Cells
{
    /// <summary>
    /// A cell of the battle grid: its offset coordinates, whether a unit stands on it, its movement cost and its units.
    /// </summary>
    public abstract class Cell : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerDownHandler
    {
        /// <summary>
        /// Raised only from OnPointerDown, and not raised while cellClickDisabled is set; the
        /// highlight and dehighlight events ignore that flag.
        /// </summary>
        public event EventHandler CellClicked;
        public event EventHandler CellHighlighted;
        public event EventHandler CellDehighlighted;

        /// <summary>
        /// Serialized so Unity keeps the value set in the editor; the public OffsetCoord property
        /// reads and writes it and is virtual so subclasses can change that.
        /// </summary>
        [SerializeField]
        private Vector2 offsetCoord;
        public bool IsTaken;
        public bool IsObsticle;
        public bool IsGravityEffectActive;
        public bool cellClickDisabled;
        public float MovementCost = 1;
        public List<Unit> CurrentUnits = new List<Unit>();

        public virtual Vector2 OffsetCoord
        {
            get
            {
                return offsetCoord;
            }
            set
            {
                offsetCoord = value;
            }
        }

        public abstract int GetDistance(Cell other);

        public abstract List<Cell> GetNeighbours(List<Cell> cells);

        public abstract Vector3 GetCellDimensions();

        /// <summary>
        /// Copies position, occupancy, obstacle flag and cost only. CurrentUnits, the event
        /// subscribers, IsGravityEffectActive and cellClickDisabled are not copied. Overrides call
        /// this first and then copy their own fields.
        /// </summary>
        public virtual void CopyFields(Cell newCell)
        {
            newCell.OffsetCoord = OffsetCoord;
            newCell.IsTaken = IsTaken;
            newCell.IsObsticle = IsObsticle;
            newCell.MovementCost = MovementCost;
        }

        // a copy: the callers' loops may destroy the units they go through
        public List<Unit> GetCurrentUnits()
        {
            // Unit is a Unity component, so == null is also true for a unit whose object was
            // destroyed. Pruning here keeps dead entries from piling up in the stored list.
            CurrentUnits.RemoveAll(u => u == null);
            return new List<Unit>(CurrentUnits);
        }

        public void AddToCurrentUnits(Unit unit)
        {
            // Null and already-listed units are ignored, so each unit appears in the list at most
            // once.
            if (unit != null && !CurrentUnits.Contains(unit))
            {
                CurrentUnits.Add(unit);
            }
        }

        public void RemoveFromCurrentUnits(Unit unit)
        {
            CurrentUnits.Remove(unit);
        }

        /// <summary>
        /// A neighbour counts as empty when it is neither taken nor an obstacle. The neighbours
        /// come from the subclass's GetNeighbours called with the given cells.
        /// </summary>
        public bool hasEmptyNieghbourCell(List<Cell> cells)
        {
            return GetNeighbours(cells).Any(c => !c.IsTaken && !c.IsObsticle);
        }

        public Cell GetRandomEmptyNeighbours(List<Cell> cells)
        {
            var empty = GetNeighbours(cells).Where(c => !c.IsTaken && !c.IsObsticle).ToList();
            // Returns null when every neighbour is taken or blocked, so callers must check the
            // result.
            if (empty.Count == 0)
            {
                return null;
            }
            // Uses the shared battle random source; Next(0, Count) excludes the upper bound, so
            // with 3 free neighbours the index is 0, 1 or 2.
            return empty[RandomManager.instance.battleRandom.Next(0, empty.Count)];
        }

        public virtual void OnPointerEnter(PointerEventData eventData)
        {
            CellHighlighted?.Invoke(this, EventArgs.Empty);
        }

        public virtual void OnPointerExit(PointerEventData eventData)
        {
            CellDehighlighted?.Invoke(this, EventArgs.Empty);
        }

        public virtual void OnPointerDown(PointerEventData eventData)
        {
            if (cellClickDisabled)
            {
                return;
            }
            CellClicked?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Unity calls the OnMouse callbacks for objects with colliders; they forward null event
        /// data, so overrides of the pointer handlers must not read eventData.
        /// </summary>
        protected virtual void OnMouseEnter()
        {
            OnPointerEnter(null);
        }

        protected virtual void OnMouseExit()
        {
            OnPointerExit(null);
        }

        protected virtual void OnMouseDown()
        {
            OnPointerDown(null);
        }

        // highlights the given cells as the area of an action
        public virtual void highlightArea(List<Cell> cells)
        {
            foreach (var c in cells)
            {
                if (c != null)
                {
                    c.MarkAsHighlighted();
                }
            }
        }

        /// <summary>
        /// Calls the parameterless UnMark, so a subclass's UnMark(bool force) is not used here.
        /// </summary>
        public virtual void deHighlightArea(List<Cell> cells)
        {
            foreach (var c in cells)
            {
                if (c != null)
                {
                    c.UnMark();
                }
            }
        }

        public abstract void MarkAsReachable();

        public abstract void MarkAsPath();

        public abstract void MarkAsHighlighted();

        public abstract void UnMark();

        /// <summary>
        /// The base ignores force and does a plain UnMark; subclasses may override it to act on the
        /// flag.
        /// </summary>
        public virtual void UnMark(bool force)
        {
            UnMark();
        }

        public abstract void SetColor(Color color);
    }

    public class CellOccupiedArgs : EventArgs
    {
        public Cell origin;
        public Cell destination;
        public Unit unit;

        public CellOccupiedArgs(Cell origin, Cell destination, Unit unit)
        {
            this.origin = origin;
            this.destination = destination;
            this.unit = unit;
        }
    }
}
