/*
 * Keeps one drone object per stack and turns the stacks into shield. Start, addStack and
 * removeStack all call updateDroneInsts to match the drone list to the stack count. turnEnded
 * replenishes shield by getShieldGain of the stack, but only when the ending turn belongs to the
 * unit's player. removeStack is overridden so the drones shrink with the stack, and the effect
 * ends and destroys its object at zero or below.
 */
using System;
using System.Collections.Generic;
using TbsFramework.Units;
using UnityEngine;

/// <summary>
/// Shield drones: one drone per stack circles the ship; at the end of the ship's turn the drones replenish
/// its shield by one point each. The drones stay until removed.
/// </summary>
public class ShieldDroneTick : BaseStatusEffect
{
    public List<GameObject> droneInsts = new List<GameObject>();

    private GameManager gm;
    public GameObject dronePrefab;

    public override void Start()
    {
        base.Start();
        gm = ReferenceManager.instance.gameManager;
        statusType = StatusType.Positive;
        updateDroneInsts();
    }

    public void updateDroneInsts()
    {
        if (unit == null || dronePrefab == null)
        {
            return;
        }

        if (droneInsts.Count < stack)
        {
            for (int i = droneInsts.Count; i < stack; i++)
            {
                GameObject drone = Instantiate(dronePrefab, unit.transform.position, Quaternion.identity);
                // Parented to the effect's object, so destroying the effect also removes its
                // drones.
                drone.transform.SetParent(gameObject.transform);
                drone.transform.localScale = new Vector3(1, 1, 1);
                droneInsts.Add(drone);
            }
        }
        else if (droneInsts.Count > stack)
        {
            // Removes the oldest drones first: with 3 drones and 1 stack, diff is 2 and list
            // entries 0 and 1 are destroyed.
            int diff = droneInsts.Count - stack;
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
        if (unit == null || stack <= 0)
        {
            return;
        }

        // Ignores the turns of other players.
        if (cellGridManager.CurrentPlayerNumber != unit.PlayerNumber)
        {
            return;
        }

        SoundEffectManager.instance.dronesActivated();
        int shieldValue = getShieldGain(stack, unit, unit);
        unit.replenishShield(shieldValue);
    }

    public override void addStack(int s)
    {
        base.addStack(s);
        updateDroneInsts();
    }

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
            if (this == null)
            {
                return;
            }
            Destroy(gameObject);
        }
    }
}
