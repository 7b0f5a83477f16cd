/*
 * Shows one drone per stack around its unit and detonates them all on an end-of-turn call during
 * the owning player's turn. The blast plays an effect on every cell within 2 of the unit except
 * its own. It damages each attackable unit in that range, other than the owner, by the stack count
 * plus damage modifiers. All stacks are then removed, which ends the effect and destroys its
 * GameObject along with the drones under it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TbsFramework.Cards;
using TbsFramework.Grid;
using TbsFramework.Units;
using UnityEngine;

public class ExplosiveDroneTick : BaseStatusEffect
{
    /// <summary>
    /// Drone objects for the current stack, oldest first, parented to this GameObject.
    /// </summary>
    public List<GameObject> droneInsts = new List<GameObject>();
    
    

    private bool attackedThisTurn = false;
    private GameManager gm;
    public GameObject dronePrefab;
    public GameObject secondaryExplosionEffect;
    public override void Start()
    {

        base.Start();
        gm = ReferenceManager.instance.gameManager;
        updateDroneInsts();
    }
    
    public void updateDroneInsts()
    {

        if (droneInsts.Count < stack)
        {


            // Example: 1 drone with stack 4 spawns 3 more.
            for (int i = droneInsts.Count; i < stack; i++)
            {
                GameObject drone = Instantiate(dronePrefab, unit.transform.position, Quaternion.identity);
                drone.transform.SetParent(gameObject.transform);
                drone.transform.localScale = new Vector3(1, 1, 1);
                droneInsts.Add(drone);
            }

        }
        else if (droneInsts.Count > stack)
        {

            int diff = droneInsts.Count - stack;
            // Removes from the front, so 5 drones and stack 2 destroy the first 3.
            for (int i = 0; i < diff; i++)
            {
                GameObject drone = droneInsts[0];
                droneInsts.RemoveAt(0);
                Destroy(drone);
            }
        }
    }


    public override void turnEnded(object sender, EventArgs e)
    {
        // Replaces the base checks, so subscribeToEOF and tickAtStartOfTurn are not consulted. Any
        // call on the owner's turn detonates.
        if (cellGridManager.CurrentPlayerNumber == unit.PlayerNumber)
        {
            // display explosion effect on cells within 2 cells of the ship
            foreach (var cell in cellGridManager.Cells)
            {
                if (unit.Cell.GetDistance(cell) <= 2)
                {
                    // if cell != my cell
                    if (unit.Cell != cell)
                    {
                        Instantiate(secondaryExplosionEffect, new Vector3(cell.gameObject.transform.position.x, cell.gameObject.transform.position.y, cell.gameObject.transform.position.z), Quaternion.identity);
                    }
                }
            }
            
            // With stack 4 and no modifiers, each unit in range takes 4.
            attackDamage = stack;
            Unit[] attackableUnits = cellGridManager.GetAllAttackableUnitsWithPayload(false).ToArray();
            // The loop variable shadows the unit field, so this.unit is the owner and unit is the
            // candidate target.
            foreach (var unit in attackableUnits)
            {
                //if unit != this unit
                if (unit == this.unit)
                {
                    continue;
                }
                if (this.unit.Cell.GetDistance(unit.Cell) <= 2)
                {
                    unit.DefendHandler(this.unit, getAttackDamage() , AttackType.OTHER, false);
                }
            }
            // Clearing every stack ends the effect after a single blast.
            removeStack(stack);
        }
        

    }

    public override void addStack(int s)
    {
        base.addStack(s);
        updateDroneInsts();
    }
    
    public override void removeStack(int s)
    {
        // The icon and drones update at once, and the GameObject is destroyed at zero without the
        // base one-frame wait.
        stack -= s;
        if (statusContainer != null)
        {
            ((BaseUnit)unit).updateStatusContainer(statusContainer, stack);
        }
        updateDroneInsts();
        
        if(stack <= 0)
        {
            effectEnded();
            // Stop if effectEnded already destroyed this object.
            if (this == null)
            {
                return;
            }
            Destroy(gameObject);
        }
        
    }
    

    void Update()
    {
        
    }
}
