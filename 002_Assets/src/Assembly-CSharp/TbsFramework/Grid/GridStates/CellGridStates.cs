/*
 * Implements the grid's input state machine, where each state receives clicks and pointer moves on
 * cells and units and reacts by assigning a new state to _cellGrid.CellGridState. The waiting
 * state selects a unit of the current player. The unit-selected state selects the unit and its
 * abilities in OnStateEnter, deselects and cleans them up in OnStateExit, and forwards cell and
 * unit events to those abilities or moves the selection to another friendly unit. The blocking,
 * AI-turn and game-over states keep the empty base handlers, so they ignore all input.
 */
using System.Collections.Generic;
using System.Linq;
using TbsFramework.Cells;
using TbsFramework.Units;
using TbsFramework.Units.Abilities;

namespace TbsFramework.Grid.GridStates
{
    /// <summary>
    /// How the grid reacts to clicks and pointer moves on cells and units at a point of the turn.
    /// </summary>
    public abstract class CellGridState
    {
        protected CellGrid _cellGrid;

        protected CellGridState(CellGrid cellGrid)
        {
            _cellGrid = cellGrid;
        }

        /// <summary>
        /// The base accepts every transition by returning the proposed state unchanged.
        /// </summary>
        public virtual CellGridState MakeTransition(CellGridState nextState)
        {
            return nextState;
        }

        public virtual void OnUnitClicked(Unit unit)
        {
        }

        public virtual void OnCellClicked(Cell cell)
        {
        }

        public virtual void OnCellSelected(Cell cell)
        {
        }

        public virtual void OnCellDeselected(Cell cell)
        {
        }

        public virtual void OnStateEnter()
        {
        }

        public virtual void OnStateExit()
        {
        }
    }

    // the human's turn, no unit selected: clicking one of its units selects it
    public class CellGridStateWaitingForInput : CellGridState
    {
        public CellGridStateWaitingForInput(CellGrid cellGrid) : base(cellGrid)
        {
        }

        public override void OnUnitClicked(Unit unit)
        {
            // Clicks on units of other players are ignored; the new state gets all Ability
            // components of the clicked unit, in component order.
            if (unit != null && unit.PlayerNumber == _cellGrid.CurrentPlayerNumber)
            {
                _cellGrid.CellGridState = new CellGridStateUnitSelected(_cellGrid, unit, unit.GetComponents<Ability>().ToList());
            }
        }
    }

    // a unit is selected: its abilities take the clicks
    public class CellGridStateUnitSelected : CellGridState
    {
        private readonly Unit _unit;
        private readonly List<Ability> _abilities;

        public CellGridStateUnitSelected(CellGrid cellGrid, Unit unit, List<Ability> abilities) : base(cellGrid)
        {
            _unit = unit;
            // A null list becomes empty, so every handler's loop runs without a null check.
            _abilities = abilities ?? new List<Ability>();
        }

        public override void OnStateEnter()
        {
            // The unit is selected first, then each ability in turn is selected and displayed.
            _unit.OnUnitSelected();
            foreach (var ability in _abilities)
            {
                ability.OnAbilitySelected(_cellGrid);
                ability.Display(_cellGrid);
            }
        }

        public override void OnStateExit()
        {
            // Unity objects that have been destroyed compare equal to null, so a unit or ability
            // destroyed while this state was active is skipped; each ability's CleanUp runs after
            // its OnAbilityDeselected.
            if (_unit != null)
            {
                _unit.OnUnitDeselected();
            }
            foreach (var ability in _abilities)
            {
                if (ability != null)
                {
                    ability.OnAbilityDeselected(_cellGrid);
                    ability.CleanUp(_cellGrid);
                }
            }
        }

        public override void OnUnitClicked(Unit unit)
        {
            // Clicking the already selected unit keeps the selection and sends nothing to the
            // abilities.
            if (unit == _unit)
            {
                return;
            }
            // Another unit of the same player, during that player's turn, takes over the
            // selection; any other unit, such as an enemy, is passed to each ability's
            // OnUnitClicked instead.
            if (unit != null && unit.PlayerNumber == _unit.PlayerNumber && unit.PlayerNumber == _cellGrid.CurrentPlayerNumber)
            {
                _cellGrid.CellGridState = new CellGridStateUnitSelected(_cellGrid, unit, unit.GetComponents<Ability>().ToList());
                return;
            }
            foreach (var ability in _abilities)
            {
                ability.OnUnitClicked(unit, _cellGrid);
            }
        }

        public override void OnCellClicked(Cell cell)
        {
            foreach (var ability in _abilities)
            {
                ability.OnCellClicked(cell, _cellGrid);
            }
        }

        public override void OnCellSelected(Cell cell)
        {
            foreach (var ability in _abilities)
            {
                ability.OnCellSelected(cell, _cellGrid);
            }
        }

        public override void OnCellDeselected(Cell cell)
        {
            foreach (var ability in _abilities)
            {
                ability.OnCellDeselected(cell, _cellGrid);
            }
        }
    }

    // input ignored (animations, the enemies' turn)
    public class CellGridStateBlockInput : CellGridState
    {
        public CellGridStateBlockInput(CellGrid cellGrid) : base(cellGrid)
        {
        }
    }

    /// <summary>
    /// AIPlayer.Play sets this state for the length of the AI turn; like the blocking state, it
    /// handles no input.
    /// </summary>
    public class CellGridStateAITurn : CellGridState
    {
        public CellGridStateAITurn(CellGrid cellGrid) : base(cellGrid)
        {
        }
    }

    /// <summary>
    /// Handles no input, so clicks have no effect once this state is set.
    /// </summary>
    public class CellGridStateGameOver : CellGridState
    {
        public CellGridStateGameOver(CellGrid cellGrid) : base(cellGrid)
        {
        }
    }
}
