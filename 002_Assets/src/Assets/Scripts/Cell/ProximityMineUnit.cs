using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using TbsFramework.Cells;
using TbsFramework.Grid;
using TbsFramework.Units;
using UnityEngine;

/// <summary>
/// A mine laid on a cell by the player's cards and artifacts. It explodes on the first enemy that enters its cell
/// (or a neighbouring cell once armed), dealing its damage to it. Heat-seeking mines creep one cell towards the
/// closest enemy at the end of each turn. The mine's own Unit (a neutral unit) gives its cell.
/// </summary>
public class ProximityMineUnit : MonoBehaviour
{
    public Unit unit;
    public int damage = 3;
    public bool armed;
    public bool heatSeeking;
    public GameObject explosionEffect;
    public float moveDuration = 0.4f;

    private CellGrid cellGrid;
    private GameManager gm;
    private bool exploded;

    private void Awake()
    {
        if (unit == null)
        {
            unit = GetComponent<Unit>();
        }
    }

    private void Start()
    {
        gm = ReferenceManager.instance.gameManager;
        cellGrid = ReferenceManager.instance.cellGrid;
        cellGrid.CellOccupied += OnCellOccupied;
        cellGrid.TurnEnded += OnTurnEnded;
    }

    private void OnDestroy()
    {
        if (cellGrid != null)
        {
            cellGrid.CellOccupied -= OnCellOccupied;
            cellGrid.TurnEnded -= OnTurnEnded;
        }
    }

    public int getDamage()
    {
        return damage;
    }

    public void setDamage(int val)
    {
        damage = val;
    }

    // lays the mine on the cell (the mine flies there from where it was created)
    public void moveToCell(Cell cell)
    {
        if (cell == null)
        {
            return;
        }
        unit.Cell = cell;
        Vector3 destination = new Vector3(cell.transform.position.x, cell.transform.position.y, transform.position.z);
        transform.DOMove(destination, moveDuration);
        Unit enemy = enemyNear(cell);
        if (enemy != null)
        {
            explode(enemy);
        }
    }

    private bool isEnemy(Unit other)
    {
        return other != null && other != unit && other.PlayerNumber == 1 && other.GetComponent<ProximityMineUnit>() == null
               && other.currentArmor > 0;
    }

    // the enemy standing on the cell, or next to it when the mine is armed
    private Unit enemyNear(Cell cell)
    {
        Unit onCell = cell.GetCurrentUnits().FirstOrDefault(isEnemy);
        if (onCell != null || !armed)
        {
            return onCell;
        }
        foreach (Cell neighbour in cell.GetNeighbours(cellGrid != null ? cellGrid.Cells : ReferenceManager.instance.cellGrid.Cells))
        {
            Unit near = neighbour.GetCurrentUnits().FirstOrDefault(isEnemy);
            if (near != null)
            {
                return near;
            }
        }
        return null;
    }

    private void OnCellOccupied(object sender, CellOccupiedArgs args)
    {
        if (exploded || unit.Cell == null || !isEnemy(args.unit) || args.destination == null)
        {
            return;
        }
        if (args.destination == unit.Cell || (armed && args.destination.GetDistance(unit.Cell) <= 1))
        {
            explode(args.unit);
        }
    }

    private void OnTurnEnded(object sender, EventArgs e)
    {
        if (!heatSeeking || exploded || unit.Cell == null)
        {
            return;
        }
        List<Unit> enemies = cellGrid.GetPlayerEnemyUnits().Where(isEnemy).Where(u => u.Cell != null).ToList();
        if (enemies.Count == 0)
        {
            return;
        }
        Unit closest = enemies.OrderBy(u => u.Cell.GetDistance(unit.Cell)).First();
        Cell next = unit.Cell.GetNeighbours(cellGrid.Cells)
            .Where(c => !c.IsObsticle)
            .OrderBy(c => c.GetDistance(closest.Cell))
            .FirstOrDefault();
        if (next != null && next.GetDistance(closest.Cell) < unit.Cell.GetDistance(closest.Cell))
        {
            moveToCell(next);
        }
    }

    // deals the mine's damage to the enemy that set it off
    public void explode(Unit target)
    {
        if (exploded)
        {
            return;
        }
        SoundEffectManager.instance.clusterMinesSound();
        target.DefendHandler(unit, damage, AttackType.MINE, false);
        endEffect();
    }

    // the mine goes off without dealing damage itself (its damage is dealt by whoever set it off)
    public void endEffect()
    {
        if (exploded)
        {
            return;
        }
        exploded = true;
        if (explosionEffect != null)
        {
            Instantiate(explosionEffect, transform.position, Quaternion.identity);
        }
        if (gm != null)
        {
            gm.MineDestroyed(this);
        }
        if (unit.Cell != null)
        {
            unit.Cell.RemoveFromCurrentUnits(unit);
        }
        Destroy(gameObject);
    }
}
