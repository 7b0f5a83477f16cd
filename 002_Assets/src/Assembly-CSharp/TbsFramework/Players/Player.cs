/*
 * Starts a side's turn when Play is called. The human side only switches the grid to the
 * waiting-for-input state and lets clicks drive the turn. The AI side blocks input and then, in a
 * coroutine, plays each unit's AIAction components in component order, one unit after another with
 * a delay between units. It finishes by running the enemy end-of-turn effects and ending the turn
 * itself.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TbsFramework.Grid;
using TbsFramework.Grid.GridStates;
using TbsFramework.Players.AI.Actions;
using TbsFramework.Units;
using UnityEngine;

namespace TbsFramework.Players
{
    /// <summary>
    /// A side of the battle, owning the units with its player number.
    /// </summary>
    public abstract class Player : MonoBehaviour
    {
        public int PlayerNumber;

        public abstract void Play(CellGrid cellGrid);
    }

    // the human: the grid waits for clicks
    public class HumanPlayer : Player
    {
        public override void Play(CellGrid cellGrid)
        {
            cellGrid.CellGridState = new CellGridStateWaitingForInput(cellGrid);
        }
    }

    // the enemies: each unit plays its AI actions (move, then attack), then the turn ends
    public class AIPlayer : Player
    {
        public float delayBetweenUnits = 0.2f;

        public override void Play(CellGrid cellGrid)
        {
            cellGrid.CellGridState = new CellGridStateAITurn(cellGrid);
            StartCoroutine(PlayCoroutine(cellGrid));
        }

        private IEnumerator PlayCoroutine(CellGrid cellGrid)
        {
            // Waits one frame, so Play returns before any unit acts.
            yield return null;
            // The units are copied into a list first, so units dying or being removed during the
            // loop don't change what is enumerated.
            var units = cellGrid.GetCurrentPlayerUnits().ToList();
            foreach (var unit in units)
            {
                // A dead or disabled unit is skipped without OnUnitFinished and without the delay.
                // Once the game is finished, every remaining unit is skipped the same way.
                if (unit == null || unit.currentArmor <= 0 || cellGrid.GameFinished)
                {
                    continue;
                }
                if (unit.getIsDisabled())
                {
                    continue;
                }
                foreach (var action in unit.GetComponents<AIAction>())
                {
                    // Checked before each action, because an earlier action may have destroyed the
                    // unit or ended the game.
                    if (unit == null || cellGrid.GameFinished)
                    {
                        break;
                    }
                    action.InitializeAction(this, unit, cellGrid);
                    if (!action.ShouldExecute(this, unit, cellGrid))
                    {
                        continue;
                    }
                    action.Precalculate(this, unit, cellGrid);
                    yield return StartCoroutine(action.Execute(this, unit, cellGrid));
                    // CleanUp runs only for a unit that still exists after Execute.
                    if (unit != null)
                    {
                        action.CleanUp(this, unit, cellGrid);
                    }
                }
                if (unit != null)
                {
                    unit.OnUnitFinished();
                }
                yield return new WaitForSeconds(delayBetweenUnits);
            }
            // the enemies' end of turn: the status effects and artifacts of EndTurnManager's enemy lists act
            var endTurnManager = ReferenceManager.instance.endturnManager;
            if (endTurnManager != null && !cellGrid.GameFinished)
            {
                yield return StartCoroutine(endTurnManager.invokeEndOfEnemyTurnStatusEffects());
                yield return StartCoroutine(endTurnManager.invokeEndOfEnemyTurnArtifactEffects());
            }
            // EndTurn is skipped once the game has ended.
            if (!cellGrid.GameFinished)
            {
                cellGrid.EndTurn();
            }
        }
    }

    public class NaiveAiPlayer : AIPlayer
    {
    }
}
