/*
 * Attack card that fires an area missile at the targeted cell. applyDamage then puts radioactive
 * mist on each area cell, adding turns to mist already there or spawning new mist from the prefab.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TbsFramework.Cells;
using TbsFramework.Units;
using UnityEngine;

public class DirtyMissile : Card
{

    public GameObject missilePrefab;
    public GameObject radioactiveMist;
    
    // Start is called before the first frame update
    public override void Start()
    {
        base.Start();

    }

    public void fireAction()
    {
        fireMissileAOE(targeting.actorUnit, missilePrefab, targeting.targetedCell.gameObject.transform, targeting.aoeCells, false);
    }

    public override void applyDamage(System.Object sender, EventArgs e)
    {
        var allPoisonMist = cellGrid.GetPoisonMist().ToArray();

        // Maps each cell to its mist. If two mists share a cell, the later one wins.
        Dictionary<Cell, PoisonMist> cellPoisonDictionary = new Dictionary<Cell, PoisonMist>();

        foreach (var poisonMist in allPoisonMist)
        {
            cellPoisonDictionary[poisonMist.cell] = poisonMist;
        }
        
        foreach (var cell in targeting.aoeCells)
        {
            if (cellPoisonDictionary.Keys.Contains(cell))
            {
                // A cell with mist already gets the prefab's effectForNumOfTurns as extra stacks
                // instead of a second mist.
                cellPoisonDictionary[cell].addStacks(radioactiveMist.GetComponent<PoisonMist>().effectForNumOfTurns);
            }
            else
            {
                var missileCloud = Instantiate(radioactiveMist, cell.transform.position, Quaternion.identity);
                // The new mist is given its cell and registered with the grid, so later casts find
                // it through GetPoisonMist.
                missileCloud.GetComponent<PoisonMist>().cell = cell;;
                cellGrid.AddPoisonMist(missileCloud.GetComponent<PoisonMist>());
            }
            
        }
    }

    public override void cardAction()
    {
        
        base.cardAction();
        fireAction();
        addHeatCost();
    }

    public override void upgradeCard()
    {
        base.upgradeCard();
        energyCost = 0;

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
        return CardFaction.DOMINION;
    }
}
