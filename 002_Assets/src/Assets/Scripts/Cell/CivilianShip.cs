/*
 * Turns the attached unit into one that enemies are taunted toward and that adds or removes player
 * dice. Start wires it to the game manager's events. At game start, and at the end of each turn
 * while player 0 is current, aggroEnemies taunts enemies until the configured number target this
 * unit. When the unit is destroyed, dice are taken from the player; on a win, if the unit
 * survived, dice are granted. Dialogue System barks and the Lua counters civship_saved and
 * civship_lost record the outcome.
 */
using System.Collections.Generic;
using UnityEngine;
using TbsFramework.Units;
using PixelCrushers.DialogueSystem;

public class CivilianShip : MonoBehaviour
{
    public GameManager gm;

    public Unit unit;

    private PopupTextManager popupTextManager;

    public int numOfEnemiesToAggro = 1;

    // Start is called before the first frame update
    private void Start()
    {
        popupTextManager = ReferenceManager.instance.popupTextManager;
        unit = gameObject.GetComponent<Unit>();
        gm = ReferenceManager.instance.gameManager;
        gm.cellGridManager.GameStarted += gameStarted;
        gm.OnPortalSpawned += portalSpawned;
        gm.cellGridManager.TurnEnded += turnEnded;
        gm.OnWin += onWin;
        unit.UnitDestroyed += onUnitDestroyed;
    }

    public void gameStarted(object sender, System.EventArgs e)
    {
        DialogueManager.Bark("Barks/Civ Plea", transform);
        aggroEnemies();
    }

    public void onUnitDestroyed(object sender, AttackEventArgs e)
    {
        DialogueManager.Bark("Barks/Civ Dying", transform);
        // A returned value of 0 skips the popup, the dice removal animation and the civship_lost
        // increment.
        int value = gm.diceManager.destroyRandomDice(DiceManager.Civilian);
        if (value == 0)
        {
            return;
        }
        popupTextManager.spawnText("<style=times>" + value + "</style>" + " <sprite name=diceIcon>", unit.transform, "string");
        gm.playerManager.removeDiceAnimated(value, ReferenceManager.instance.diceIconPosition.transform.position, unit.transform.position);
        DialogueLua.SetVariable("civship_lost", DialogueLua.GetVariable("civship_lost").asInt + 1);
    }

    public void onWin(object sender, System.EventArgs e)
    {
        // A null unit, or one with no armor left, counts as lost, so a win grants nothing for it.
        if (unit == null || unit.currentArmor <= 0)
        {
            return;
        }
        // Next(1, 7) excludes its upper bound, so each roll is 1 to 6. Both rolls are added to the
        // player, but only the first shows in the popup: rolls 4 and 2 add both values while the
        // popup shows 4.
        int value = RandomManager.instance.battleRandom.Next(1, 7);
        popupTextManager.spawnText("<style=times>" + value + "</style>" + " <sprite name=diceIcon>", unit.transform, "string");
        gm.playerManager.addDiceAnimated(value, transform.position);

        int bonusValue = RandomManager.instance.battleRandom.Next(1, 7);
        gm.playerManager.addDiceAnimated(bonusValue, transform.position);

        DialogueManager.Bark("Barks/Civ Saved", transform);
        DialogueLua.SetVariable("civship_saved", DialogueLua.GetVariable("civship_saved").asInt + 1);
    }

    public void portalSpawned(object sender, System.EventArgs e)
    {
    }

    public void aggroEnemies()
    {
        List<Unit> enemies = gm.cellGridManager.GetPlayerEnemyUnits();
        List<Unit> aggroedEnemies = new List<Unit>();

        foreach (Unit enemy in enemies)
        {
            // Counts the enemies already aggroed on this unit. Each enemy must carry an Aggro
            // component, because the GetComponent result is dereferenced directly.
            if (enemy.gameObject.GetComponent<Aggro>().getAggroedUnit().Contains(unit))
            {
                aggroedEnemies.Add(enemy);
            }
        }

        // Example: with numOfEnemiesToAggro at 1 and one enemy already targeting this unit,
        // nothing more is taunted.
        if (aggroedEnemies.Count >= numOfEnemiesToAggro)
        {
            return;
        }

        // Otherwise walks the enemy list again in order and taunts those not yet counted, stopping
        // as soon as the count reaches the target. With fewer enemies than the target, every
        // remaining enemy is taunted.
        foreach (Unit enemy in gm.cellGridManager.GetPlayerEnemyUnits())
        {
            if (!aggroedEnemies.Contains(enemy))
            {
                enemy.gameObject.GetComponent<Aggro>().taunt(unit, 3);
                aggroedEnemies.Add(enemy);
                if (aggroedEnemies.Count >= numOfEnemiesToAggro)
                {
                    return;
                }
            }
        }
    }

    public void turnEnded(object sender, System.EventArgs e)
    {
        // Only reacts after player 0's turn. The this == null check uses Unity's destroyed-object
        // comparison to stop a handler still held by the event from running on a destroyed
        // component.
        if (gm.cellGridManager.CurrentPlayerNumber != 0 || this == null)
        {
            return;
        }

        // Random.Range with int arguments yields 0 to 99, so a plea bark plays on about 40% of
        // turns; aggro is refreshed on every qualifying turn regardless.
        if (Random.Range(0, 100) < 40)
        {
            DialogueManager.Bark("Barks/Civ Plea", transform);
        }
        aggroEnemies();
    }

    private void Update()
    {
    }
}
