/*
 * Grants shield scaled by how many enemies surround the actor. The base shield gain is multiplied
 * by the number of enemy units on cells next to the actor, and the result goes to the targeted
 * unit. GetShieldDryRun repeats the same count so the preview matches the play.
 */
using System.Collections.Generic;
using TbsFramework.Grid;
using TbsFramework.Cells;
using TbsFramework.Units;
using UnityEngine;
using System.Linq;

public class ChallengerDefense : Card
{
    // Start is called before the first frame update
    public override void Start()
    {
        base.Start();
    }

    public override void cardAction()
    {
        base.cardAction();
        addHeatCost();

        // A HashSet of the actor's neighbour cells makes each enemy's cell lookup constant time.
        var set = new HashSet<Cell>(targeting.actorUnit.Cell.GetNeighbours(cellGrid.Cells));

        int unitCount = 0;
        foreach (var unit in cellGrid.GetPlayerEnemyUnits())
        {
            if (set.Contains(unit.Cell))
            {
                unitCount++;
            }
        }
        // With no adjacent enemies the gain is zero. For example, a gain of 3 with two adjacent
        // enemies gives 6.
        targeting.targetedUnit.replenishShield(getShieldGain() * unitCount);
    }

    public override int GetShieldDryRun(Unit actorUnit)
    {
        int shieldGain = base.GetShieldDryRun(actorUnit);
        var set = new HashSet<Cell>(targeting.actorUnit.Cell.GetNeighbours(cellGrid.Cells));

        int unitCount = 0;
        foreach (var unit in cellGrid.GetPlayerEnemyUnits())
        {
            if (set.Contains(unit.Cell))
            {
                unitCount++;
            }
        }
        return shieldGain * unitCount;
    }
    public override void upgradeCard()
    {
        base.upgradeCard();
        shieldValue++;
    }
    public override Card.CardType getCardType()
    {
        return CardType.DEFENSE;
    }

    public override Card.CardRarity getCardRarity()
    {
        return CardRarity.COMMON;
    }
    public override Card.CardFaction GetCardFaction()
    {
        return CardFaction.CANNON_WARRIORS;
    }
}
