/*
 * Counts down a unit's remaining lifetime and destroys it when the count runs out. Start hooks
 * turnEnded to the grid's PlayerTurnStarted event, so stacks drops by one at each player turn
 * start and the TextMeshPro label mirrors it. At zero, terminate runs half a second later. When
 * autoDestroy is off, the label is hidden and both the countdown and setStacks do nothing. The
 * terminating flag makes any later terminate call return at once.
 */
using System;
using System.Collections.Generic;
using PixelCrushers.DialogueSystem;
using TbsFramework.Players;
using TbsFramework.Units;
using TMPro;
using UnityEngine;

public class Corpse : MonoBehaviour
{
    private EndTurnManager endTurnManager;
    public int stacks = 3;

    public bool autoDestroy = true;

    public TextMeshProUGUI turnCount;

    public GameManager gm;
    public bool terminating = false;

    public Unit unit;

    // Start is called before the first frame update
    private void Start()
    {
        endTurnManager = ReferenceManager.instance.endturnManager;
        ReferenceManager.instance.cellGrid.PlayerTurnStarted += turnEnded;
        gm = ReferenceManager.instance.gameManager;
        turnCount.enabled = autoDestroy;

        if (!autoDestroy)
        {
            return;
        }
        turnCount.text = stacks + "";
    }

    public void setStacks(int s)
    {
        if (!autoDestroy)
        {
            return;
        }
        stacks = s;
        turnCount.text = s + "";
    }

    public void turnEnded(object sender, EventArgs e)
    {
        if (this == null)
        {
            return;
        }
        if (!autoDestroy)
        {
            return;
        }
        stacks--;
        turnCount.text = stacks + "";
        if (stacks <= 0)
        {
            // Invoke finds the method by its name string, so terminate must keep that name. Every
            // turn start at or below zero schedules another call, and the guards in terminate turn
            // those repeats into no-ops.
            Invoke("terminate", 0.5f);
        }
    }

    public void terminate()
    {
        if (terminating)
        {
            return;
        }

        // A unit whose armor is already at or below zero is treated as dead and left alone;
        // terminating stays false in that case.
        if (unit.currentArmor <= 0)
        {
            return;
        }

        terminating = true;
        ReferenceManager.instance.cellGrid.PlayerTurnStarted -= turnEnded;

        List<Unit> symbioteAdjShips = new List<Unit>();
        // For the Bound character type, each player ship within one cell of the corpse triggers
        // the Bound battle mod once. While the corpse still has armor, it is then destroyed with
        // AttackType.OTHER instead of EXPIRY.
        if (gm.playerManager.characterType == PlayerManager.CharacterType.Bound)
        {
            // ToArray iterates a copy, so changes to the ship list during the loop do not disturb
            // the enumeration.
            foreach (Unit ship in gm.cellGridManager.GetPlayerShipUnits().ToArray())
            {
                if (ship.Cell.GetDistance(unit.Cell) <= 1)
                {
                    if (!symbioteAdjShips.Contains(ship))
                    {
                        ReferenceManager.instance.battleModManager.TriggerBoundMod((BaseShip)ship);
                        symbioteAdjShips.Add(ship);
                    }
                    if (unit.currentArmor > 0)
                    {
                        ReferenceManager.instance.battleModManager.ShowBoundNotification();
                        GetComponent<Unit>().OnDestroyed(new AttackEventArgs(null, GetComponent<Unit>(), 1, AttackType.OTHER, null));
                        GetComponent<Unit>().invokeUnitSelfDestroyed();
                    }
                }
            }
        }

        // Runs if armor is still above zero after the Bound pass, reporting the removal as EXPIRY.
        if (unit.currentArmor > 0)
        {
            GetComponent<Unit>().OnDestroyed(new AttackEventArgs(null, GetComponent<Unit>(), 1, AttackType.EXPIRY, null));
            
            GetComponent<Unit>().invokeUnitSelfDestroyed();
        }
    }

    public void OnDestroy()
    {
        // Unsubscribes here as well, because a corpse removed by other means never reaches
        // terminate; the null check covers a grid that has already been torn down.
        terminating = false;
        if (ReferenceManager.instance.cellGrid != null)
        {
            ReferenceManager.instance.cellGrid.PlayerTurnStarted -= turnEnded;
        }
    }
}
