/*
 * Status effect that lays proximity mines along the unit's movement path. On UnitMoved, it drops a
 * mine on the origin cell after a 0.25 s coroutine delay, unless a mine unit already stands there.
 * Update then mines the path cells one by one as the unit moves more than 0.433 away from each,
 * counting lastCellInd down from the end of the path list. Each mine takes the current stack count
 * as damage, is added to cellGridManager, and is reported through unitFiredThisTurn as a MINE
 * attack. Starting this effect ends any RadioactiveTrailTick on the same unit.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TbsFramework.Cells;
using TbsFramework.Units;
using UnityEngine;
using UnityEngine.UI;

public class MineTrailTick : BaseStatusEffect
{
    public GameObject proximityMine;

    /// <summary>
    /// Index of the next path cell that Update will mine; it stays 0 until a move starts.
    /// </summary>
    int lastCellInd;
    /// <summary>
    /// True from UnitMoved until UnitMoveFinished.
    /// </summary>
    bool moving;
    List<Cell> path;

    public override void Start()
    {
        base.Start();
        unit.UnitMoved += unitMoved;

        unit.UnitMoveFinished += unitFinishedMoving;


        //mine trail overwrites radioactive
        RadioactiveTrailTick toWasteKind = unit.gameObject.GetComponentInChildren<RadioactiveTrailTick>();
        if (toWasteKind != null){
            toWasteKind.endTick();
        }
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        unit.UnitMoved -= unitMoved;
        unit.UnitMoveFinished -= unitFinishedMoving;
    }

    /// <summary>
    /// triggered when moving
    /// </summary>
    public void unitMoved(object sender, MovementEventArgs e)
    {
        moving = true;
        path = e.Path;
        // The index starts at the last path entry and only decreases; index 0 is never mined by
        // Update.
        lastCellInd = path.Count - 1;

        //dont add if moving from tile with mine
        bool putDown = cellGridManager.GetMineUnits().ToList().Any(m => e.OriginCell == m.unit.Cell)
            ? false
            : true;

        // Leaving a cell that already holds a mine unit does not add a second mine there.
        if (!putDown){
            return;
        }
        

        GameObject targetUnit =
            Instantiate(proximityMine, e.OriginCell.transform.position, Quaternion.identity);

        ProximityMineUnit mine = targetUnit.GetComponent<ProximityMineUnit>();


        // The origin mine exists immediately but is placed, armed and registered only after the
        // coroutine's delay.
        StartCoroutine(addMine(e.OriginCell, mine));


    }

    System.Collections.IEnumerator addMine(Cell cell, ProximityMineUnit mine){
        yield return new WaitForSeconds(0.25f);
        //set parent temporarily to put it into tile
        Transform cellTransform = cell.transform;

            // Parenting to the cell transform puts the mine into that tile's hierarchy before
            // moveToCell.
            mine.gameObject.transform.parent =
        cellTransform;

        mine.moveToCell(cell);
        // The damage is the stack count at placement, so three stacks give a mine damage of 3.
        mine.setDamage(this.stack);


        cellGridManager.AddMineUnit(mine);
        this.unit.unitFiredThisTurn(AttackType.MINE, null, true);
        SoundEffectManager.instance.clusterMinesSound();
    }

    /// <summary>
    /// triggered when finished moving
    /// </summary>
    public void unitFinishedMoving(object sender, MovementEventArgs e)
    {
        moving = false;
    }

    /// <summary>
    /// derived from StatusEffect, means this StatusEffect activates an effect
    /// </summary>
    public override void tick()
    {
    }
    // Update is called once per frame
    void Update()
    {

        // At most one mine is placed per frame. For a five-cell path, indices 4, 3, 2 and 1 are
        // mined in turn as the unit gets far enough from each.
        if (moving && lastCellInd != 0){
                if (Vector2.Distance(this.unit.transform.position, path[lastCellInd].transform.position) > 0.433){
                    GameObject targetUnit =
                    Instantiate(proximityMine, this.unit.transform.position, Quaternion.identity);

                    ProximityMineUnit mine = targetUnit.GetComponent<ProximityMineUnit>();
                
                    mine.gameObject.transform.parent =
                        path[lastCellInd].transform;
                    mine.moveToCell(path[lastCellInd]);
                    mine.setDamage(this.stack);

                    cellGridManager.AddMineUnit(mine);
                    this.unit.unitFiredThisTurn(AttackType.MINE, null, true);
                    lastCellInd--;
                    SoundEffectManager.instance.clusterMinesSound();
                }
        }else if(lastCellInd == 1){
                //to be the front, unit must have moved
                GameObject targetUnit =
                Instantiate(proximityMine, this.unit.transform.position, Quaternion.identity);

                // This branch is reached only when movement has stopped with index 1 still
                // pending. It mines path[1] once, and the decrement to 0 keeps it from repeating.
                ProximityMineUnit mine = targetUnit.GetComponent<ProximityMineUnit>();
            
                mine.gameObject.transform.parent =
                    path[lastCellInd].transform;
                mine.moveToCell(path[lastCellInd]);
                mine.setDamage(this.stack);

                cellGridManager.AddMineUnit(mine);
                this.unit.unitFiredThisTurn(AttackType.MINE, null, true);
                lastCellInd--;
                SoundEffectManager.instance.clusterMinesSound();
        }
    }
}
