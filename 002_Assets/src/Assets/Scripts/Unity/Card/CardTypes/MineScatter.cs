/*
 * Scatters effectTimes proximity mines onto random unoccupied cells of the grid. Each mine spawns
 * at the position of the current player's unit that is closest to its cell, then moves to that
 * cell and is registered with the grid. That unit is marked as having fired a mine this turn.
 */
using System.Collections.Generic;
using System.Linq;
using TbsFramework.Cells;
using TbsFramework.Units;
using UnityEngine;

public class MineScatter : Card
{
    public GameObject proximityMine;

    public override void Start()
    {
        base.Start();
    }

    public override void cardAction()
    {
        SoundEffectManager.instance.clusterMinesSound();

        base.cardAction();

        addHeatCost();

        var availableCells = gm.cellGridManager.Cells.Where(c => !c.IsTaken).ToList();

        if (availableCells.Count == 0)
            return;

        // The loop stops early when free cells run out: with effectTimes 5 and 2 free cells, only
        // 2 mines are placed.
        for (int i = 0 ; i < effectTimes && availableCells.Count > 0; i ++)  
        {
            // Pick a random from the list, remove it to prevent multiple spawn
            TbsFramework.Cells.Cell randomCell = availableCells[RandomManager.instance.battleRandom.Next(0, availableCells.Count)];
            availableCells.Remove(randomCell);

            // The starting distance is large so that the first unit checked replaces it as the
            // closest.
            float distance = 100000000f;
            TbsFramework.Units.Unit closestEnemyShip = new TbsFramework.Units.Unit();
            foreach (var enemyShip in cellGrid.GetCurrentPlayerUnits())
            {
                if (Vector2.Distance(enemyShip.transform.position, randomCell.transform.position) < distance)
                {
                    distance = Vector2.Distance(enemyShip.transform.position, randomCell.transform.position);
                    closestEnemyShip = enemyShip;
                }
            }

            // The mine is created at the chosen unit's position, and moveToCell then sends it to
            // the random cell.
            GameObject missileInst = Instantiate(proximityMine, closestEnemyShip.transform.position, Quaternion.identity);
            var minescript = missileInst.GetComponent<ProximityMineUnit>();
            minescript.gameObject.transform.parent = cellGrid.unitRoot.transform;
            minescript.moveToCell(randomCell);
            cellGrid.AddMineUnit(minescript);

            closestEnemyShip.unitFiredThisTurn(AttackType.MINE, this);
        }
    }

    public override void applyDamage(object sender, System.EventArgs e)
    {
    }



    public override void upgradeCard()
    {
        base.upgradeCard();
        // Upgrading adds three mines per play.
        effectTimes += 3;
    }

    public override CardType getCardType()
    {
        return CardType.ATTACK;
    }

    public override CardRarity getCardRarity()
    {
        return CardRarity.COMMON;
    }

    public override CardFaction GetCardFaction()
    {
        return CardFaction.ASTRO_MEGACORP;
    }
}
