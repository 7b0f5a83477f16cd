/*
 * Builds a random asteroid field when the arena starts. It takes the free cells that aren't enemy
 * spawn portals and picks asteroid cells from them. It retries until the remaining open cells stay
 * connected, then spawns an asteroid unit on each chosen cell and debris on some open cells. Every
 * draw comes from the shared gmRandom stream. The arena registers itself on ReferenceManager while
 * enabled, and Act only clears acting.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TbsFramework.Cells;
using TbsFramework.Grid;
using UnityEngine;
using Random = System.Random;

public class AsteroidsArena : ArenaBase
{
    public bool spawned;
    public List<GameObject> asteroidPrefabs;

    public GameObject debrisPrefab;
    
    public int p_int;
    // Start is called before the first frame update
    public override void Start()
    {
        // Drawn before anything else, so it consumes one value from gmRandom ahead of the layout
        // draws.
        p_int = RandomManager.instance.gmRandom.Next(0, 11);
        base.Start();
        var spawPortals = gm.cellGridManager.GetSpawnEnemyPortals();
        // Candidate cells are those not taken; portal cells are removed next.
        var cells = gm.cellGridManager.Cells.Where(c => !c.IsTaken).ToList();
        List<Cell> availableCells;
        List<Cell> asteroidCells;
        
        foreach (var portal in spawPortals)
        {
            cells.Remove(portal.cell);
        }
        
        // Each attempt restarts from the full candidate list and repeats until isFullyConnected
        // accepts the layout.
        do
        {
            availableCells = new List<Cell>(cells);
            asteroidCells = new List<Cell>();
            for (int i = 0; i < RandomManager.instance.gmRandom.Next(3, 12); i++)
            {
                var cellToPutAsteroid =availableCells[RandomManager.instance.gmRandom.Next(0, availableCells.Count())];
                availableCells.Remove(cellToPutAsteroid);
                asteroidCells.Add(cellToPutAsteroid);
            }
        } while (!isFullyConnected(availableCells[0], asteroidCells));
        
        int numOfAsteroidsToSpawn = RandomManager.instance.gmRandom.Next(0, asteroidPrefabs.Count);
        
        // Create Asteroids
        foreach (var cell in asteroidCells)
        {
            GameObject asteroidToSpawn = Instantiate(asteroidPrefabs[RandomManager.instance.gmRandom.Next(0,asteroidPrefabs.Count)], 
                cell.transform.position, Quaternion.identity);
            // Each asteroid is bound to its cell, marks it taken, and is registered with the grid
            // both as a unit and as an asteroid.
            asteroidToSpawn.GetComponent<TbsFramework.Units.Unit>().Cell = cell;
            cell.IsTaken = true;
            gm.cellGridManager.AddUnit(asteroidToSpawn.GetComponent<Transform>(), cell);
            gm.cellGridManager.AddAsteroid(asteroidToSpawn.GetComponent<TbsFramework.Units.Unit>());
        }
        
        //Spawn Debris
        for (int i = 0; i < RandomManager.instance.gmRandom.Next(2, 7); i++)
        {
            var cell = availableCells[RandomManager.instance.gmRandom.Next(0, availableCells.Count())];
            GameObject debris = Instantiate(debrisPrefab,
                cell.transform.position, Quaternion.identity);
            // Debris doesn't block a cell; it adds 1 to its movement cost, and removing the cell
            // keeps two debris off the same cell.
            cell.MovementCost += 1;
            debris.GetComponent<Debris>().cell = cell;
            availableCells.Remove(cell);
        }
    }

    /// <summary>
    /// Breadth-first flood fill from seedCell through every cell that isn't an asteroid, occupied
    /// or not. It returns true only when the visited cells plus the asteroid cells equal the whole
    /// grid. For example, on a 40-cell grid with 5 asteroids, 35 cells must be reached.
    /// </summary>
    private bool isFullyConnected(Cell seedCell, List<Cell> asteroidCells)
    {
        Queue<Cell> queue = new Queue<Cell>();
        List<Cell> visited = new List<Cell>();

        queue.Enqueue(seedCell);

        while (queue.Count > 0)
        {
            Cell current = queue.Dequeue();
            // A cell can be queued more than once; this check turns repeats into no-ops.
            if (!asteroidCells.Contains(current) && !visited.Contains(current))
            {
                foreach (Cell neighbor in current.GetNeighbours(gm.cellGridManager.Cells))
                {
                    if (!visited.Contains(neighbor) && !asteroidCells.Contains(neighbor))
                    {
                        queue.Enqueue(neighbor);
                    }
                }
                visited.Add(current);
            }
        }

        if (visited.Count + asteroidCells.Count == gm.cellGridManager.Cells.Count)
        {
            return true;
        }

        return false;
    }

    public override void init()
    {
    }

    public IEnumerator initAnimation()
    {
        yield return null;
    }

    public void OnEnable()
    {
        ReferenceManager.instance.asteroidsArena = this;
    }
    
    public void OnDisable()
    {
        ReferenceManager.instance.asteroidsArena = null;
    }

    public override IEnumerator Act()
    {
        acting = false;
        yield return null;
    }
}
