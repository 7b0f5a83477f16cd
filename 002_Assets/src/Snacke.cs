/*
 * Runs a snake-like enemy built from Snacke segments linked through next and prev. Only the head
 * subscribes to destruction, attack, knockback and turn-start events, and it picks the AI's next
 * ability. Move hands each follower the leader's path minus its destination plus the leader's old
 * cell, so the chain trails one cell behind. When the head dies, it deals 1 damage down the tail,
 * and once no living head remains, every cookie unit is removed. Arriving next to a cookie makes
 * the head eat it and grow through its GrowthTick.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using GalvoLia.CLog.Core;
using TbsFramework.Cells;
using TbsFramework.Grid;
using TbsFramework.Units;
using TbsFramework.Units.Abilities;
using UnityEngine;
using UnityEngine.Video;
using Object = UnityEngine.Object;

public class Snacke : BaseUnit
{
    public bool isHead;
    public Snacke next;
    public Snacke prev;
    public Snacke head;
    /// <summary>
    /// The cell right behind where this segment last stopped. GetCellToUse hands it out first.
    /// </summary>
    public Cell lastCell;
    
    public GameObject electricityPrefab;
    public override void Start()
    {
        base.Start();

        if (isHead)
        {
            gm.OnUnitDestroyed += OnUnitDestroyed;
            head = this;
            UnitAttacked += OnUnitAttacked;
            UnitKnockedBack += OnUnitKnockedBack;
            cellGridManager.PlayerTurnStarted += CellGridManagerOnPlayerTurnStarted;
        }
    }

    private void CellGridManagerOnPlayerTurnStarted(object sender, EventArgs e)
    {
        if (this != null && isHead)
        {
            _attackAIAction.selectNextAbility();
        }
    }

    void OnUnitKnockedBack(object sender, MovementEventArgs e)
    {
        if (currentArmor <= 0)
        {
            return;
        }

        // If a knockback leaves the following segment more than one cell away, the chain breaks
        // and that segment self-destructs.
        if (next != null && next.Cell.GetDistance(Cell) > 1)
        {
            next.selfDestruct();
        }
    }

    void OnUnitAttacked(object sender, AttackEventArgs e)
    {
        if (currentArmor <= 0)
        {
            if (next != null)
            {
                var tail = next;
                // The first follower is always hit. The walk continues while the next segment
                // exists and still has armor, so it stops at the first missing or dead one.
                do
                {
                    tail.DefendHandler(this, 1, AttackType.OTHER);
                    tail = tail.next;
                } while (tail != null && tail.currentArmor > 0);
                
            }

            // If another living head remains among the enemy units, the cookies stay.
            foreach (var unit in cellGridManager.GetPlayerEnemyUnits())
            {
                var snek = unit as Snacke;

                if (snek != null && snek != this && snek.currentArmor > 0 && snek.isHead)  // found a segment
                {
                    return;
                }
            }
            
            // No snake head survives, so every unit named cookie is removed.
            foreach (var unit in cellGridManager.GetPlayerEnemyUnits())
            {
                if (((BaseUnit)unit).UnitName == "cookie")
                {
                    unit.selfDestruct();
                }
            }
        }
        
    }

    void OnUnitDestroyed(object sender, AttackEventArgs e)
    {
        var snek = sender as Snacke;
        
        // Only destroyed non-head segments trigger the ability refresh.
        if (snek == null || snek.isHead) return;
        
        StartCoroutine(changeAbility(snek));

    }
    
    public void destroyBlockingTail()
    {
        int tailNum = 0;
        Snacke tail = this;
        List<Snacke> tailSegments = new List<Snacke>();
        
        List<Cell> neighbours = Cell.GetNeighbours(cellGridManager.Cells);
        // Collects every segment after this one by following the next links.
        do
        {
            tailNum++;
            
            tail = tail.next;
            tailSegments.Add(tail);
        } while (tail != null && tail.next != null);

        // Applies only when this unit has not moved this turn. A lone follower takes 1 damage.
        // With several, one of those adjacent to this unit's cell is picked at random: with three
        // segments where only the last touches the head, that one is hit, and with none adjacent
        // nothing happens.
        if (!movedThisTurn)
        {
            if (tailSegments.Count == 1)
            {
                tailSegments[0].DefendHandler(this, 1, AttackType.OTHER);
            }
            else if (tailSegments.Count > 1)
            {
                List<Snacke> lis = new List<Snacke>();
                foreach (var unit in tailSegments)
                {
                    if (neighbours.Contains(unit.Cell))
                        lis.Add(unit);
                }

                if (lis.Count > 0)
                    lis[RandomManager.instance.battleRandom.Next(0, lis.Count)].DefendHandler(this, 1, AttackType.OTHER);
            }
        }
        
    }
    
    IEnumerator changeAbility(Snacke tail)
    {

        // Polls every 0.1 s until Unity reports the segment destroyed, then lets the head, if it
        // still exists, pick its next ability.
        while (tail != null)
        {
            yield return new WaitForSeconds(0.1f);
        }
        
        if (this != null && isHead) // Potential Destroyed already
        {
            _attackAIAction.selectNextAbility();
        }

        
    }

    public override void OnDestroy()
    {
        base.OnDestroy();
        gm.OnUnitDestroyed -= OnUnitDestroyed;
        UnitAttacked -= OnUnitAttacked;
        UnitKnockedBack -= OnUnitKnockedBack;
    }

    public void initializeLaser()
    {
        // Each non-head segment spawns a permanent beam from itself to prev, drawing a link of the
        // chain.
        if (!isHead)
        {

            LaserAnimation electricity3Clone = Instantiate(electricityPrefab, new Vector3(0f, 0f, 0f), Quaternion.identity)
                .GetComponent<LaserAnimation>();
            electricity3Clone.startObject = gameObject;
            electricity3Clone.endObject = prev.gameObject;
            electricity3Clone.permenant = true;
            electricity3Clone.Fire(100f);
        }
        
    }

    public Cell GetCellToUse()
    {
        // A recorded lastCell is used first. It must still be free, otherwise an exception is
        // thrown.
        if (lastCell != null)
        {
            if (lastCell.IsTaken)
            {
                throw new Exception("Robin homar");
            }
            return lastCell;
        }
        
        Unit u = GetComponent<Unit>();
        
        // remove all units
        List<Cell> seld = u.Cell.GetNeighbours(cellGridManager.Cells);
        List<Cell> l = new List<Cell>(seld);
        // Without a recorded cell, a random neighbour that no unit occupies is chosen, or null
        // when every neighbour is occupied.
        foreach (var nighbour in seld)
        {
            if (nighbour.IsTaken && u.Cell != nighbour)
            {
                l.Remove(nighbour);
            }
        }

        if (l.Count == 0)
        {
            return null;
        }
        
        return l[RandomManager.instance.battleRandom.Next(0, l.Count)];
    }

    public override void Move(Cell destinationCell, List<Cell> path)
    {
        // Paths run destination first, so path[1] is the cell just before the destination, and a
        // one-cell path leaves the current cell behind. Either way, lastCell is the cell directly
        // behind where this segment stops.
        if (path.Count() == 1) {
            lastCell = Cell;
        } else {
            lastCell = path[1];
        }
        if (isEngineDisabled())
        {
            Object.Instantiate(popUpText, base.gameObject.transform.position, Quaternion.identity);
            string localizedTextInTable = LocalHelper.GetValueForKeyInKeyword("EngineLocked");
            popupTextManager.spawnText(localizedTextInTable, base.transform);
        }
        else
        {
            // Movement points are charged the path's total cost, though they are set to zero again
            // after the followers move.
            float num = path.Sum((Cell h) => h.MovementCost);
            base.MovementPoints -= num;
           
            movedThisTurn = true;

            
            invokeUnitMoved(new MovementEventArgs(Cell, destinationCell, path, this));
            // The old cell is released before the follower moves, so on a one-cell path the
            // follower's destination is this vacated cell.
            Cell.IsTaken = false;
            Cell.RemoveFromCurrentUnits(this);



            if (next != null)
            {
                // Example: a segment at X moving along [D, C, B] sends the next one [C, B, X], so
                // it walks through X and stops on C, one cell behind D.
                var newPath = new List<Cell>(path);
                newPath.RemoveAt(0);
                newPath.Add(Cell);
                next.Move(newPath.First(), newPath);
            }
            
            movementPoints = 0;
            if (MovementAnimationSpeed > 0f)
            {
                StartCoroutine(MovementAnimation(path, destinationCell));
            }
            else
            {
                base.transform.position = Cell.transform.position;
                OnMoveFinished(new MovementEventArgs(Cell, destinationCell, path, this));
            }
        }
    }
    
    protected override IEnumerator MovementAnimation(List<Cell> path, Cell destinationCell)
    {
        Cell originCell = Cell;
        movementPath = path;
        IsMoving = true;
        List<Vector3> gridPath = new List<Vector3>();
        gridPath.Add(unitOrientation.transform.position);
        // The Bezier control points start at the current position and add the path cells from last
        // to first, so the walk ends at path[0]. 2D grids keep the unit's z and 3D grids keep its
        // y.
        for (int i = path.Count - 1; i >= 0; i--)
        {
            Cell cell = path[i];
            Vector3 point = ReferenceManager.instance.cellGrid.Is2D
                ? new Vector3(cell.transform.localPosition.x, cell.transform.localPosition.y,
                    base.transform.localPosition.z)
                : new Vector3(cell.transform.localPosition.x, base.transform.localPosition.y,
                    cell.transform.localPosition.z);
            gridPath.Add(point);
        }

        CubicBezierPath bezierPath = new CubicBezierPath(gridPath.ToArray());
        float pathPercentage = 0f;

        // Each second, progress grows by the speed divided by the point count, so with speed 4 and
        // five points a walk takes 1.25 s. If armor reaches zero, the loop ends without placing
        // the unit or raising move-finished.
        while (pathPercentage < 1f && currentArmor > 0)
        {
            unitOrientation.transform.right = bezierPath.GetPointNorm(pathPercentage) - base.transform.position;
            base.transform.localPosition = bezierPath.GetPointNorm(pathPercentage);
            pathPercentage += Time.deltaTime * (MovementAnimationSpeed / gridPath.Count);
            
            if (pathPercentage >= 1f)
            {
                setCellDoNotChangeTaken(destinationCell);
                destinationCell.IsTaken = true;
                destinationCell.AddToCurrentUnits(this);

                if (isHead)
                {
                    int cookTimer = 0;
                    CookieAbility cookie = null;
                    // Searches the neighbouring cells for a unit with CookieAbility. The break
                    // leaves only the inner loop, so if several neighbours hold one, the last
                    // found is eaten.
                    foreach (var n in Cell.GetNeighbours(cellGridManager.Cells))
                    {
                        foreach (var u in n.GetCurrentUnits())
                        {
                            if (u != null && u.GetComponent<CookieAbility>() != null)
                            {
                                cookie = u.GetComponent<CookieAbility>();
                                break;
                            }
                        }
                    }

                    if (cookie != null)
                    {
                        SoundEffectManager.instance.snekEat();
                        cookie.consume(this);
                        cookTimer++;
                        yield return new WaitForSeconds(1f);
                    }
                    
                    GrowthTick g =gameObject.GetComponentInChildren<GrowthTick>();
                    // lets grow
                    for (int i = 0; i < cookTimer; i++)
                    {
                        g.Grow();
                        yield return 1;
                    }
                    
                    yield return new WaitForSeconds(1f);
                }
                
                // Movement ends only after any eating and growth waits, and the event reports the
                // cell the walk started from.
                IsMoving = false;
                OnMoveFinished(new MovementEventArgs(originCell, destinationCell, path, this));
            }
            yield return null;
        }
    }

}
