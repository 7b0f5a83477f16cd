/*
 * Gives unit abilities one execution path: HumanExecute and AIExecute both go through Execute,
 * which runs a pre-action, the subclass's Act coroutine and then a post-action. For a human, the
 * pre-action blocks grid input and the post-action reselects the unit with all its abilities; for
 * the AI, both actions do nothing. The input hooks such as OnCellClicked are called by
 * CellGridStateUnitSelected and are empty by default.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TbsFramework.Cells;
using TbsFramework.Grid;
using TbsFramework.Grid.GridStates;
using UnityEngine;

namespace TbsFramework.Units.Abilities
{
    /// <summary>
    /// Something a unit can do, as a component on the unit. Humans drive it through the grid states, the AI through Act.
    /// </summary>
    public abstract class Ability : MonoBehaviour
    {
        private Unit unitReference;

        public Unit UnitReference
        {
            get
            {
                // The Unit is looked up on first read and then cached. Because a destroyed Unit
                // compares equal to null, the next read looks it up again.
                if (unitReference == null)
                {
                    unitReference = GetComponent<Unit>();
                }
                return unitReference;
            }
            set
            {
                unitReference = value;
            }
        }

        public IEnumerator Execute(CellGrid cellGrid, Action<CellGrid> preAction, Action<CellGrid> postAction)
        {
            yield return StartCoroutine(Act(cellGrid, preAction, postAction));
        }

        private IEnumerator Act(CellGrid cellGrid, Action<CellGrid> preAction, Action<CellGrid> postAction)
        {
            // postAction runs only after the Act coroutine has finished.
            preAction(cellGrid);
            yield return StartCoroutine(Act(cellGrid));
            postAction(cellGrid);
        }

        public IEnumerator HumanExecute(CellGrid cellGrid)
        {
            // The post-action builds a new CellGridStateUnitSelected from the unit's current
            // Ability components, so the selection is rebuilt after every human action.
            yield return Execute(cellGrid,
                _ => cellGrid.CellGridState = new CellGridStateBlockInput(cellGrid),
                _ => cellGrid.CellGridState = new CellGridStateUnitSelected(cellGrid, UnitReference, UnitReference.GetComponents<Ability>().ToList()));
        }

        public IEnumerator AIExecute(CellGrid cellGrid)
        {
            yield return Execute(cellGrid, _ => { }, _ => { });
        }

        /// <summary>
        /// The default Act only waits one frame.
        /// </summary>
        public virtual IEnumerator Act(CellGrid cellGrid)
        {
            yield return null;
        }

        public virtual void OnUnitClicked(Unit unit, CellGrid cellGrid)
        {
        }

        public virtual void OnUnitHighlighted(Unit unit, CellGrid cellGrid)
        {
        }

        public virtual void OnUnitDehighlighted(Unit unit, CellGrid cellGrid)
        {
        }

        public virtual void OnCellClicked(Cell cell, CellGrid cellGrid)
        {
        }

        public virtual void OnCellSelected(Cell cell, CellGrid cellGrid)
        {
        }

        public virtual void OnCellDeselected(Cell cell, CellGrid cellGrid)
        {
        }

        public virtual void Display(CellGrid cellGrid)
        {
        }

        public virtual void CleanUp(CellGrid cellGrid)
        {
        }

        public virtual void OnTurnStart(CellGrid cellGrid)
        {
        }

        public virtual void OnTurnEnd(CellGrid cellGrid)
        {
        }

        public virtual void OnAbilitySelected(CellGrid cellGrid)
        {
        }

        public virtual void OnAbilityDeselected(CellGrid cellGrid)
        {
        }

        /// <summary>
        /// True by default; AttackAbility narrows this to units that still have action points and
        /// armor and aren't disabled.
        /// </summary>
        public virtual bool CanPerform(CellGrid cellGrid)
        {
            return true;
        }
    }
}
