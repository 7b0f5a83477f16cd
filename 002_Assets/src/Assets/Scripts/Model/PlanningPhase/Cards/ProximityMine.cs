/*
 * Places a mine unit on the targeted cell. cardAction finds the current player's unit nearest the
 * cell by 2D distance and spawns the mine at that unit's position under the grid's unit root. It
 * then moves the mine to the cell, records the shot for that unit and registers the mine with the
 * grid before charging heat. getHighlightArea limits highlighting to the single centre cell.
 */
using System.Collections.Generic;
using UnityEngine;
using TbsFramework.Cells;


public class ProximityMine : Card
{





    public GameObject proximityMine;

    // Start is called before the first frame update
    public override void Start()
    {
        base.Start();
    }

    public override void cardAction()
    {
        SoundEffectManager.instance.clusterMinesSound();

        // dist starts very large so the first unit checked always becomes the candidate. Because
        // the test is strict, the earlier unit wins on equal distances.
        float dist = 100000000f;
        TbsFramework.Units.Unit unitChosen = new TbsFramework.Units.Unit();

        foreach (TbsFramework.Units.Unit item in cellGrid.GetCurrentPlayerUnits())
        {
            if(Vector2.Distance(item.transform.position, targeting.targetedCell.transform.position) < dist)
            {
                dist = Vector2.Distance(item.transform.position, targeting.targetedCell.transform.position);
                unitChosen = item;
            }
        }

        // Spawning at the chosen unit's position makes moveToCell carry the mine from that ship
        // out to the target cell.
        GameObject mine = Instantiate(proximityMine, unitChosen.transform.position, Quaternion.identity);
        ProximityMineUnit mineComponent = mine.GetComponent<ProximityMineUnit>();
        mineComponent.gameObject.transform.parent = cellGrid.unitRoot.transform;
        mineComponent.moveToCell(targeting.targetedCell);
        unitChosen.unitFiredThisTurn(AttackType.MINE, this);
        cellGrid.AddMineUnit(mineComponent);

        addHeatCost();

        base.cardAction();
    }

    public override void upgradeCard()
    {
        base.upgradeCard();
       
    }

    public override List<Cell> getHighlightArea(Cell centerCell)
    {

        List<Cell> targetedCells = new List<Cell>();



        targetedCells.Add(centerCell);


        return targetedCells;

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
