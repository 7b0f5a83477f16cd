/*
 * Fills the cells a unit leaves behind with radioactive mist each time it moves. Start hooks
 * unitMoved to the unit's UnitMoved event and OnDestroy unhooks it. Each move builds a trail from
 * the origin cell and the path's cells, maps the grid's existing mists by cell, then stacks more
 * turns on a misted cell or spawns a new mist there.
 */
using System.Collections.Generic;
using System.Linq;
using TbsFramework.Cells;
using TbsFramework.Units;
using UnityEngine;

/// <summary>
/// Radioactive trail: while it lasts, the cells the unit leaves behind when it moves fill with radioactive mist
/// (a cell already misted gets more turns). One stack per turn of the unit.
/// </summary>
public class RadioactiveTrailTick : BaseStatusEffect
{
    public GameObject radioactiveMist;

    public override void Start()
    {
        base.Start();
        statusType = StatusType.Positive;
        unit.UnitMoved += unitMoved;
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        if (unit != null)
        {
            unit.UnitMoved -= unitMoved;
        }
    }

    public void unitMoved(object sender, MovementEventArgs e)
    {
        // A destroyed effect still subscribed compares equal to null in Unity, so it stops here,
        // as it does with no stacks or no prefab.
        if (this == null || stack <= 0 || radioactiveMist == null)
        {
            return;
        }

        var trail = new List<Cell>();
        if (e.OriginCell != null)
        {
            trail.Add(e.OriginCell);
        }
        if (e.Path != null)
        {
            // The destination is left out, so only the cells left behind get mist; Contains skips
            // cells already in the trail, such as the origin.
            trail.AddRange(e.Path.Where(c => c != null && c != e.DestinationCell && !trail.Contains(c)));
        }

        var mistByCell = new Dictionary<Cell, PoisonMist>();
        foreach (var mist in cellGridManager.GetPoisonMist().ToArray())
        {
            if (mist != null && mist.cell != null)
            {
                mistByCell[mist.cell] = mist;
            }
        }

        // The prefab's own turn count serves both for stacking and for new clouds.
        int turns = radioactiveMist.GetComponent<PoisonMist>().effectForNumOfTurns;
        foreach (var cell in trail)
        {
            if (mistByCell.ContainsKey(cell))
            {
                mistByCell[cell].addStacks(turns);
            }
            else
            {
                var cloud = Instantiate(radioactiveMist, cell.transform.position, Quaternion.identity);
                cloud.GetComponent<PoisonMist>().cell = cell;
                cellGridManager.AddPoisonMist(cloud.GetComponent<PoisonMist>());
            }
        }

        // Sound and the game manager's notice come once per move, and only when at least one cell
        // got mist.
        if (trail.Count > 0)
        {
            SoundEffectManager.instance.radioactiveTick();
            ReferenceManager.instance.gameManager.OnRadioactiveMistAdded();
        }
    }
}
