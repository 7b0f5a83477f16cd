/*
 * Places turrets on free hexes next to random units. Candidate units are player ships plus enemy
 * units (tails excluded), shuffled with the game random and filtered to those with an empty
 * neighbour. Up to effectTimes turrets are then spawned, at most one per unit, and each is
 * registered with the cell grid manager. Whether a turret is the attack or defense prefab depends
 * on the player number of the unit it is placed beside.
 */
using System.Collections.Generic;
using System.Linq;
using TbsFramework.Cells;
using TbsFramework.Units;
using UnityEngine;

public class TurretArray : Card
{
    public GameObject attackTurret;
    public GameObject defenseTurret;
    public override void Start()
    {
        base.Start();
    }
    public override void cardAction()
    {
        base.cardAction();
        SoundEffectManager.instance.turretLaunch();
        addHeatCost();
        List<Unit> listOfWarrior = new List<Unit>(cellGrid.GetPlayerShipUnits());
        listOfWarrior.AddRange(cellGrid.GetPlayerEnemyUnitsExcludeTails());
        // Sorting by a random key from 0 to 99 shuffles the list. Ties keep their earlier order,
        // because OrderBy is stable.
        listOfWarrior = listOfWarrior.OrderBy(x => RandomManager.instance.gmRandom.Next(0, 100)).ToList();


        listOfWarrior = listOfWarrior.Where(u => u.Cell.hasEmptyNieghbourCell(cellGrid.Cells)).ToList();
        List<Unit> listOfWarriorTemp = new List<Unit>();


        // For example, with effectTimes 3 but only two units that still have a free neighbour, the
        // loop ends after two turrets.
        for (int i = 0; i < effectTimes; i++)
        {
            Unit n = null;
            // The free-neighbour check is repeated here because turrets placed in earlier
            // iterations mark cells as taken.
            foreach (Unit u in listOfWarrior)
            {
                if (u.Cell.hasEmptyNieghbourCell(cellGrid.Cells))
                {
                    n = u;
                    break;
                }
            }
            if (n == null)
                break;

            // Removing the chosen unit means no unit gets a second turret in the same play.
            listOfWarrior.Remove(n);


            Cell empty = n.Cell.GetRandomEmptyNeighbours(cellGrid.Cells);

            GameObject turret;
            // Units of player number 1 get the attack turret prefab. All others get the defense
            // prefab.
            if (n.PlayerNumber == 1)
            {
                turret = attackTurret;
            }
            else
            {
                turret = defenseTurret;
            }


            float distance = 100000000f;
            Unit nearestUnit = new Unit();
            // The turret appears at the current player unit nearest to the target cell, then
            // travels to that cell with moveToCell.
            foreach (Unit u in cellGrid.GetCurrentPlayerUnits())
            {
                if (Vector2.Distance(u.transform.position, empty.transform.position) < distance)
                {
                    distance = Vector2.Distance(u.transform.position, empty.transform.position);
                    nearestUnit = u;
                }
            }

            Turret t = GameObject.Instantiate(turret, nearestUnit.transform.position, nearestUnit.transform.rotation).GetComponent<Turret>();
            t.gameObject.transform.parent = cellGrid.unitRoot.transform;

            t.moveToCell(empty);
            gm.cellGridManager.AddTurretUnit(t.GetComponent<Turret>());


            // The cell is marked taken right away so later iterations don't pick the same hex.
            empty.IsTaken = true;
            listOfWarriorTemp.Add(n);


        }
    }
    public override void applyDamage(object sender, System.EventArgs e)
    {
    }
    public override void upgradeCard()
    {
        base.upgradeCard();
        // Each upgrade adds two more turret placements.
        effectTimes = effectTimes + 2;
    }

    public override CardType getCardType()
    {
        return CardType.TECH;
    }

    public override CardRarity getCardRarity()
    {
        return CardRarity.COMMON;
    }

    public override CardFaction GetCardFaction()
    {
        return CardFaction.CANNON_WARRIORS;
    }
}
