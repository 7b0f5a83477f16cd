/*
 * Scatters static cloud clusters over empty cells when the arena starts. Each cluster takes a
 * random empty cell and a random number of its neighbours in shuffled order, using the game
 * manager's shared random source, then one StaticCloud prefab is created per chosen cell and given
 * that cell.
 */
using System.Collections.Generic;
using System.Linq;
using TbsFramework.Cells;
using UnityEngine;
using Random = UnityEngine.Random;

public class StaticClouds : ArenaBase
{
    public GameObject staticCloudsPrefab;

    public override void Start()
    {
        base.Start();
        var emptyCells = gm.cellGridManager.getEmptyCells();
        // A set, so cells picked by overlapping clusters get only one cloud.
        var cells = new HashSet<Cell>();
        for (int i = 0; i < RandomManager.instance.gmRandom.Next(3, 6); i++)
        {
            var randomCell = emptyCells[RandomManager.instance.gmRandom.Next(0, emptyCells.Count())];
            cells.Add(randomCell);
            var neighbours = randomCell.GetNeighbours(gm.cellGridManager.Cells)
                .OrderBy(x => RandomManager.instance.gmRandom.Next(0, 100)).ToList();
            for (int j = 0; j < RandomManager.instance.gmRandom.Next(2, neighbours.Count()); j++)
            {
                cells.Add(neighbours[j]);
            }
        }

        // Each cloud is told its cell so it can refer to the grid position it covers.
        foreach (var cell in cells)
        {
            var cloud = Instantiate(staticCloudsPrefab, cell.transform.position, Quaternion.identity)
                .GetComponent<StaticCloud>();
            cloud.cell = cell;
        }
    }
}
