/*
 * Keeps a stack of cooling drones on a unit and spends them to shed heat. Each card with a nonzero
 * heat cost that the owning unit plays on its own player's turn schedules act a quarter second
 * later. act removes heat and the same number of stacks. updateDroneInsts keeps one child drone
 * object per stack and runs after every stack change. Stacks do not decay at turn end, and the
 * whole GameObject, drones included, is destroyed once the stack reaches zero.
 */
using System;
using System.Collections.Generic;
using GalvoLia.CLog.Core;
using TbsFramework.Cards;
using TbsFramework.Grid;
using TbsFramework.Units;
using UnityEngine;

public class CoolingDroneTick : BaseStatusEffect
{
    /// <summary>
    /// One spawned drone per stack, oldest at index 0, all parented to this effect's GameObject.
    /// </summary>
    public List<GameObject> droneInsts = new List<GameObject>();
    
    private bool attackedThisTurn = false;
    private GameManager gm;
    public GameObject dronePrefab;
    
    public override void Start()
    {

        base.Start();
        gm = ReferenceManager.instance.gameManager;
        updateDroneInsts();
        
        // Paired with the unsubscribe in OnDestroy.
        gm.OnCardPlayed += GmOnOnCardPlayed;
    }

    protected override void OnDestroy()
    {
        gm.OnCardPlayed -= GmOnOnCardPlayed;
        base.OnDestroy();
    }

    private void GmOnOnCardPlayed(object sender, EventArgs e)
    {
        CardPlayedArgs ea = (CardPlayedArgs)e;
        
        // this == null is Unity's destroyed-object check, so a handler still attached after
        // destruction exits here.
        if(ea.actorUnit != unit || this == null)
        {
            return;
        }
        
        if (ea.card.getHeatCost() == 0)
        {
            return;
        }
        
        if (cellGridManager.CurrentPlayerNumber == unit.PlayerNumber)
        {
            // Called by method name, so renaming act breaks this call without a compile error.
            Invoke("act", .25f);
        }
        
    }
    
    public void act()
    {
        if(this != null && stack > 0)
        {
            int heatValue = ((BaseUnit) unit).currentHeat;
            int heatReduction = 0;

            if (heatValue > 0)
            {
                // Example: heat 3 and stack 5 give a reduction of 3, leaving heat 0 and stack 2.
                // Heat 7 and stack 2 give 2, which removes every stack.
                heatReduction = Mathf.Min(heatValue, stack);
                SoundEffectManager.instance.dronesAdded();
                SoundEffectManager.instance.shipCooled();
                ((BaseUnit) unit).removeHeat(heatReduction);
                removeStack(heatReduction);
            }
        }
    }

    public void updateDroneInsts()
    {

        if (droneInsts.Count < stack)
        {
            // Example: 2 drones and stack 5 spawn 3 more at the unit's position.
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
            // Removes the oldest drones first, so 4 drones and stack 1 destroy the first 3.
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
        //do not remove from TurnEnd
    }

    public override void addStack(int s)
    {
        base.addStack(s);
        updateDroneInsts();
    }
    
    public override void removeStack(int s)
    {
        // Replaces the base version. It updates the icon and drones right away and, at zero,
        // destroys the whole GameObject at once instead of waiting a frame.
        stack -= s;
        if (statusContainer != null)
        {
            ((BaseUnit)unit).updateStatusContainer(statusContainer, stack);
        }
        
        updateDroneInsts();
        
        if(stack <= 0)
        {
            effectEnded();
            // effectEnded may already have destroyed this object, so stop before destroying it
            // again.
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
