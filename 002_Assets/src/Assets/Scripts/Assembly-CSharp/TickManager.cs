/*
 * addStatus instantiates the named prefab under the unit, or under this manager when unit is null.
 * It sets the unit before activating the copy, then registers it with the unit and the cell grid
 * and raises TickAdded. AddMadness builds on addStatus. stackAdded and stackRemoved only pass
 * stack changes on as events.
 */
using System;
using System.Collections.Generic;
using TbsFramework.Units;
using UnityEngine;

// creates the status effects (ticks) by their internal name and tells who listens when their stacks change
public class TickManager : MonoBehaviour
{
    public List<GameObject> tickPrefabs;

    // the sender of these events is the game object of the status effect
    public event EventHandler TickAdded;
    public event EventHandler OnStackAdded;
    public event EventHandler OnStackRemoved;

    public BaseStatusEffect addStatus(Unit unit, string statusName)
    {
        var statusPrefab = ObjectGeneration.findInList<BaseStatusEffect>(tickPrefabs, statusName);
        // The prefab is deactivated so the copy starts inactive; Unity runs the copy's Awake and
        // Start only when SetActive(true) is called below, after unit has been assigned.
        statusPrefab.SetActive(false);
        GameObject go = Instantiate(statusPrefab, unit != null ? unit.transform : transform);
        BaseStatusEffect status = go.GetComponent<BaseStatusEffect>();
        status.unit = unit;
        go.SetActive(true);
        if (unit != null)
        {
            unit.statusEffects.Add(status);
        }
        ReferenceManager.instance.cellGrid.AddTick(status);
        TickAdded?.Invoke(go, EventArgs.Empty);
        return status;
    }

    public void AddMadness(Unit unit, int stacks)
    {
        // An existing madness on the unit gets the new stacks; only when none is found is a new
        // madnesstick created.
        MadnessTick madness = unit.GetComponentInChildren<MadnessTick>();
        if (madness == null)
        {
            madness = (MadnessTick)addStatus(unit, "madnesstick");
        }
        madness.addStack(stacks);
    }

    public void stackAdded(BaseStatusEffect status)
    {
        OnStackAdded?.Invoke(status.gameObject, EventArgs.Empty);
    }

    public void stackRemoved(BaseStatusEffect status)
    {
        OnStackRemoved?.Invoke(status.gameObject, EventArgs.Empty);
    }
}
