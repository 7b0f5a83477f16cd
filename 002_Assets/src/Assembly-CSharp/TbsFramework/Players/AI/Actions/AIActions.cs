/*
 * Defines the AI's per-unit steps as components, which AIPlayer calls in the order
 * InitializeAction, ShouldExecute, Precalculate, Execute and CleanUp. PickTarget chooses the
 * opponent, preferring the unit's Aggro choice and falling back to the nearest attackable unit of
 * another player. MoveAIAction walks toward that target unless the ability selected on
 * unit._attackAIAction already reaches it from the current cell. AttackAIAction stores the target
 * on its selected AttackAbility, runs it, and then cycles to the unit's next attack ability.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TbsFramework.Cells;
using TbsFramework.Grid;
using TbsFramework.Units;
using TbsFramework.Units.Abilities;
using UnityEngine;

namespace TbsFramework.Players.AI.Actions
{
    /// <summary>
    /// One step of an AI unit's turn, as a component on the unit.
    /// </summary>
    public abstract class AIAction : MonoBehaviour
    {
        public virtual void InitializeAction(Player player, Unit unit, CellGrid cellGrid)
        {
        }

        public abstract bool ShouldExecute(Player player, Unit unit, CellGrid cellGrid);

        public virtual void Precalculate(Player player, Unit unit, CellGrid cellGrid)
        {
        }

        public abstract IEnumerator Execute(Player player, Unit unit, CellGrid cellGrid);

        public virtual void CleanUp(Player player, Unit unit, CellGrid cellGrid)
        {
        }

        // the target the unit's aggro picked, else the nearest attackable unit of another side
        protected static Unit PickTarget(Unit unit, CellGrid cellGrid)
        {
            var aggro = unit.GetComponent<Aggro>();
            if (aggro != null)
            {
                // An aggro pick is kept only while its armor is above zero; otherwise the first
                // living unit from getAggroedUnit is used.
                if (aggro.selectedTarget != null && aggro.selectedTarget.currentArmor > 0)
                {
                    return aggro.selectedTarget;
                }
                var aggroed = aggro.getAggroedUnit();
                if (aggroed != null)
                {
                    var first = aggroed.FirstOrDefault(u => u != null && u.currentArmor > 0);
                    if (first != null)
                    {
                        return first;
                    }
                }
            }
            // This fallback keeps units of other players that have a cell and sorts them by cell
            // distance to the attacker. It returns null when there are none or when the attacker
            // itself has no cell.
            return cellGrid.GetEnemyAttackableUnits()
                .Where(u => u.PlayerNumber != unit.PlayerNumber && u.Cell != null && unit.Cell != null)
                .OrderBy(u => u.Cell.GetDistance(unit.Cell))
                .FirstOrDefault();
        }
    }

    /// <summary>
    /// Plays the unit's selected attack ability against its target, then selects the next ability.
    /// </summary>
    public class AttackAIAction : AIAction
    {
        public AttackAbility selectedAbility;
        /// <summary>
        /// Starting at -1 makes the first selectNextAbility land on index 0.
        /// </summary>
        private int abilityIndex = -1;

        private void Start()
        {
            if (selectedAbility == null)
            {
                selectNextAbility();
            }
        }

        /// <summary>
        /// Moves to the unit's next attack ability (in component order), unless the current one refuses to switch.
        /// </summary>
        public void selectNextAbility()
        {
            var abilities = GetComponents<AttackAbility>();
            if (abilities.Length == 0)
            {
                selectedAbility = null;
                return;
            }
            // An ability that refuses to switch keeps the selection, and nothing is deactivated.
            if (selectedAbility != null && !selectedAbility.canSwitchAbility())
            {
                return;
            }
            if (selectedAbility != null)
            {
                selectedAbility.deactivateAbility();
                // The index is read again from the current component array. If the ability is no
                // longer found, IndexOf gives -1 and the selection restarts at index 0.
                abilityIndex = System.Array.IndexOf(abilities, selectedAbility);
            }
            // The index wraps around, so with 3 abilities and the current one at index 2, (2 + 1)
            // % 3 = 0 picks the first ability again.
            abilityIndex = (abilityIndex + 1) % abilities.Length;
            selectedAbility = abilities[abilityIndex];
            selectedAbility.activateAbility();
        }

        public override bool ShouldExecute(Player player, Unit unit, CellGrid cellGrid)
        {
            // Selecting here as well gives an ability to an action that is asked before Start has
            // run, or that had none to select at that point.
            if (selectedAbility == null)
            {
                selectNextAbility();
            }
            return selectedAbility != null && !unit.cantAct;
        }

        public override void Precalculate(Player player, Unit unit, CellGrid cellGrid)
        {
            // The target may be null; AttackAbility's own Act then skips the attack, because
            // canAttack returns false for null.
            selectedAbility.UnitToAttack = PickTarget(unit, cellGrid);
        }

        public override IEnumerator Execute(Player player, Unit unit, CellGrid cellGrid)
        {
            yield return StartCoroutine(selectedAbility.AIExecute(cellGrid));
            // The next ability is chosen only when the attacker still exists and has armor after
            // its own attack.
            if (unit != null && unit.currentArmor > 0)
            {
                selectNextAbility();
            }
        }
    }

    /// <summary>
    /// Moves the unit to the reachable cell nearest to its target, when it is not yet in range.
    /// </summary>
    public class MoveAIAction : AIAction
    {
        /// <summary>
        /// Reset by each Precalculate; null means the unit stays where it is.
        /// </summary>
        private Cell destination;

        public override bool ShouldExecute(Player player, Unit unit, CellGrid cellGrid)
        {
            // These cheap checks come before any path calculation.
            return !unit.skipMoveAction && unit.MovementPoints > 0 && !unit.isEngineDisabled() && unit.GetComponent<MoveAbility>() != null;
        }

        public override void Precalculate(Player player, Unit unit, CellGrid cellGrid)
        {
            destination = null;
            var target = PickTarget(unit, cellGrid);
            if (target == null || target.Cell == null)
            {
                return;
            }
            var attack = unit._attackAIAction != null ? unit._attackAIAction.selectedAbility : null;
            // The target is already in range from the current cell, so the unit doesn't move.
            if (attack != null && attack.canAttack(target, unit.Cell))
            {
                return;
            }
            var move = unit.GetComponent<MoveAbility>();
            // availableDestinations is read right after this call, so the call must come first.
            move.ForceCalculate(cellGrid);
            // Only a strictly closer cell replaces the current best. For example, starting at
            // distance 5 with candidates at 4, 3 and 3, the first cell at 3 wins and the later tie
            // is ignored. If no cell beats 5, destination stays null.
            int best = unit.Cell.GetDistance(target.Cell);
            foreach (var cell in move.availableDestinations)
            {
                int d = cell.GetDistance(target.Cell);
                if (d < best)
                {
                    best = d;
                    destination = cell;
                }
            }
        }

        public override IEnumerator Execute(Player player, Unit unit, CellGrid cellGrid)
        {
            if (destination == null)
            {
                yield break;
            }
            var move = unit.GetComponent<MoveAbility>();
            // Destination is set on the MoveAbility before it runs through AIExecute.
            move.Destination = destination;
            yield return StartCoroutine(move.AIExecute(cellGrid));
        }
    }
}
