/*
 * Every third destroyed mine launches a new proximity mine from the owning unit onto a random free
 * cell. The counter persists between events and is reset only after a launch. The new mine is
 * spawned at the unit's position, parented under the grid's unit root, moved to its cell and
 * registered with the grid. The launch is then reported as a MINE firing by the unit.
 */
using System.Linq;
using TbsFramework.Grid;
using UnityEngine;

public class Recycler : ArtifactBase
{
    public GameObject proximityMine;
    private TbsFramework.Grid.CellGrid cellGrid;

    public override void Initialize()
    {
        base.Initialize();
        cellGrid = GameObject.Find("CellGrid")?.GetComponent<CellGrid>();
        gameManager.OnMineDestroyed += OnMineDestroyed;
    }

    private void OnDestroy()
    {
        if (gameManager != null)
        {
            gameManager.OnMineDestroyed -= OnMineDestroyed;
        }
    }

    public void OnMineDestroyed(object sender, System.EventArgs e)
    {
        if (isActive() == false)
        {
            return;
        }

        incrementCounter();
        if (counter < 3)
        {
            return;
        }

        logger.Info("3 mines destroyed, launching mine");

        // Candidates are cells not marked as taken. Cells holding mines are removed next, so a
        // launched mine does not land on an existing mine's cell.
        var emptyCells = gameManager.cellGridManager.Cells
            .Where(c =>
                c.IsTaken == false)
            .ToList();

        foreach (var mine in cellGrid.GetMineUnits().ToList())
        {
            emptyCells.Remove(mine.unit.Cell);
        }

        // Draws from the battle random stream; Next(0, Count) picks an index from 0 to Count - 1.
        var targetedCell = emptyCells[RandomManager.instance.battleRandom.Next(0, emptyCells.Count)];
        emptyCells.Remove(targetedCell);

        var gameObject = Instantiate(proximityMine, unit.transform.position, Quaternion.identity);
        var mineComponent = gameObject.GetComponent<ProximityMineUnit>();
        mineComponent.gameObject.transform.parent = cellGrid.unitRoot.transform;

        mineComponent.moveToCell(targetedCell);
        cellGrid.AddMineUnit(mineComponent);

        unit.unitFiredThisTurn(AttackType.MINE, null, false);
        resetCounter();
        popupName();
    }

    public override Card.CardFaction GetArtifactFaction()
    {
        return Card.CardFaction.ASTRO_MEGACORP;
    }

    public override Card.CardRarity getArtifactRarity()
    {
        return Card.CardRarity.RARE;
    }
}
