/*
 * Status effect whose stack count is mirrored by drone objects at the unit. Adding or removing
 * stacks resyncs the drone list. Each physics step checks the enemy units, and a living enemy
 * within 0.5 world units receives every drone to play its attack, after which all stacks are
 * removed and the effect ends.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GalvoLia.CLog.Core;
using TbsFramework.Cells;
using TbsFramework.Units;
using UnityEngine;
using UnityEngine.Serialization;

public class AttackDroneTick : BaseStatusEffect
{
    private bool attackedThisTurn = false;
    private GameManager gm;
    /// <summary>
    /// Drone objects for the current stacks. updateDroneInsts keeps its count equal to stack.
    /// </summary>
    public List<GameObject> droneInsts = new List<GameObject>();

    public GameObject dronePrefab;
    public override void Start()
    {
        base.Start();
        
        gm = ReferenceManager.instance.gameManager;
        
        updateDroneInsts(); // create inst based on stacks
    }

    /// <summary>
    /// Example: with 1 drone and stack 3, two drones are created at the unit. With 4 drones and
    /// stack 1, the three oldest at the front of the list are destroyed.
    /// </summary>
    public void updateDroneInsts()
    {
        if (droneInsts.Count < stack) // more stack
        {
            for (int i = droneInsts.Count; i < stack; i++)
            {
                var newDrone = Instantiate(dronePrefab, unit.transform.position, Quaternion.identity);
                newDrone.transform.SetParent(gameObject.transform);
                newDrone.transform.localScale = new Vector3(1f, 1f, 1f);
                
                droneInsts.Add(newDrone);
            }
        }
        else if (droneInsts.Count > stack)
        {
            int delta = droneInsts.Count - stack;
            for (int i = 0; i < delta; i++)
            {
                GameObject go = droneInsts[0];
                droneInsts.RemoveAt(0);
                Destroy(go);
            }
            
        }
    }

    public override void turnEnded(object sender, EventArgs e)
    {
        // do nothing for now
    }
    
    public override void addStack(int s)
    {
        base.addStack(s);
        
        updateDroneInsts();
    }
    
    /// <summary>
    /// Unlike addStack, this does not call the base version. It updates the count, the status
    /// container and the drones itself, then ends the effect once stack is zero or below.
    /// </summary>
    public override void removeStack(int s)
    {
        stack -= s;
        
        if (statusContainer != null) 
        {
            ((BaseUnit)unit).updateStatusContainer(statusContainer, stack);
        }
        
        updateDroneInsts();

        if (stack <= 0)
        {
            effectEnded();
            // effectEnded may already have destroyed this component. In that case Unity's null
            // check is true and the Destroy call is skipped.
            if (this == null)
                return;
            Destroy(gameObject);
        }
    }
    
    /// <summary>
    /// Adds up the modifier that each registered damage-modifier interface returns for this damage
    /// against the target, passing null for the other arguments.
    /// </summary>
    public int getDamageModifiers(int damage, BaseUnit targetUnit)
    {
        var value = ReferenceManager.instance.CardDamageModifierInterfaces.ToArray();

        int totalMod = 0;
        for (int i = 0; i < value.Length; i++)
        {
            int mod = value[i].damageModifier(damage, null, targetUnit, null);
            totalMod += mod;
        }
        
        return totalMod;
    }

    void FixedUpdate()
    {
        if (stack > 0)
        {
            foreach (var impactUnit in cellGridManager.GetPlayerEnemyUnits())
            {
                Debug.Log(Vector3.Distance(impactUnit.transform.position, unit.gameObject.transform.position));
                // run almost touched
                if (Vector3.Distance(impactUnit.transform.position, unit.gameObject.transform.position) <= 0.5f && impactUnit.currentArmor > 0)
                {
                    SoundEffectManager.instance.dronesActivated();
                    // attack!!!
                    foreach (var ui in droneInsts)
                    {
                        // Each drone moves onto the target at its local origin, so its attack
                        // starts from there.
                        ui.transform.SetParent(impactUnit.gameObject.transform);
                        ui.transform.localScale = new Vector3(1f, 1f, 1f);
                        ui.transform.localPosition = new Vector3(0f, 0f, 0f);
                        ui.GetComponent<AttackDroneAttackAnim>().attack(unit, impactUnit);
                    }

                    // The list is replaced before removeStack, so that call's drone resync sees
                    // zero drones and leaves the ones now attached to the target alone.
                    droneInsts = new List<GameObject>();
                    removeStack(stack); // clean all
                }
            }
        }
    }
}
