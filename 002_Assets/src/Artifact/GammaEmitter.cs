/*
 * At the player's end-of-turn artifact phase, spreads radioactive mist onto each cell next to the
 * unit. Existing mists are indexed by cell, so a neighbour that already has mist gains stacks
 * instead of a second instance. New mists are instantiated from the prefab and registered with the
 * cell grid manager.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TbsFramework.Cells;
using UnityEngine;

public class GammaEmitter : ArtifactBase
{
    public GameObject radioactiveMist;

    public override void Initialize()
    {
        base.Initialize();

        ReferenceManager.instance.endturnManager.OnActivatePlayerEndOfTurnArtifactEffect += turnEnded;
    }

    void OnDestroy()
    {
        if (ReferenceManager.instance.endturnManager != null)
        {
            ReferenceManager.instance.endturnManager.OnActivatePlayerEndOfTurnArtifactEffect -= turnEnded;
        }
    }

    public void turnEnded(object sender, EventArgs e)
    {
        if (!isActive())
        {
            return;
        }

        logger.Info("Adding Radioactive cloud");

        popupName();

        var allMists = gameManager.cellGridManager.GetPoisonMist().ToArray();
        // If two mists share a cell, the later one in the list takes this slot.
        var mistDict = new Dictionary<Cell, PoisonMist>();
        
        foreach (var allMist in allMists)
        {
            mistDict[allMist.cell] = allMist;
        }

        var neighbourCells = unit.Cell.GetNeighbours(gameManager.cellGridManager.Cells);

        foreach (var neighbourCell in neighbourCells)
        {
            if (mistDict.Keys.Contains(neighbourCell))
            {
                // The stacks added equal the prefab's effectForNumOfTurns, the value a freshly
                // instantiated mist carries.
                mistDict[neighbourCell].addStacks(radioactiveMist.GetComponent<PoisonMist>().effectForNumOfTurns);
            }
            else
            {
                var mistInstance = Instantiate(radioactiveMist,
                    neighbourCell.transform.position, Quaternion.identity);
                // The mist gets its cell before registration, so later turns can find it in the
                // cell lookup built above.
                mistInstance.GetComponent<PoisonMist>().cell = neighbourCell;
                gameManager.cellGridManager.AddPoisonMist(mistInstance.GetComponent<PoisonMist>());
            }
        }
    }

    public override Card.CardFaction GetArtifactFaction()
    {
        return Card.CardFaction.DOMINION;
    }

    public override Card.CardRarity getArtifactRarity()
    {
        return Card.CardRarity.EPIC;
    }
}
