/*
 * Detonates the corpses inside the targeted area. Each corpse on a targeting.aoeCells cell spawns
 * effects on itself and its neighbouring cells, damages every unit on those neighbours, and then
 * takes one point of damage itself. GetAttackDamageDryRun repeats the same corpse-and-neighbour
 * walk over the highlighted cells to list the predicted hits, feeding the custom projection that
 * Start enables.
 */
using System.Collections.Generic;
using TbsFramework.Grid;
using TbsFramework.Cells;
using UnityEngine;
using TbsFramework.Units;

public class CorpseExplosion : Card
{
    public GameObject secondaryExplosionEffect;
    private List<string> corpseMinions = new List<string>();
    // Start is called before the first frame update
    public override void Start()
    {
        base.Start();

        corpseMinions.Add("boomball");
        corpseMinions.Add("corruptionball");
        corpseMinions.Add("poisonball");
        corpseMinions.Add("asteroids");
        CustomProjectionEnabled = true;
    }

    public override void cardAction()
    {
        base.cardAction();
        addHeatCost();
        SoundEffectManager.instance.eldritchMagic();

        
        // ToArray walks a snapshot, so the loop is unaffected if the damage dealt changes the
        // corpse collection.
        foreach (Unit unit in gm.cellGridManager.Corpses.ToArray())
        {
            if (targeting.aoeCells.Contains(unit.Cell))
            {

                GameObject explosion = Instantiate(secondaryExplosionEffect, new Vector3(unit.gameObject.transform.position.x, unit.gameObject.transform.position.y, unit.gameObject.transform.position.z), Quaternion.identity);
                // Damage reaches neighbouring cells only, not the corpse's own cell. A unit next
                // to two exploding corpses is hit twice, and a corpse next to another exploding
                // corpse is damaged by it too.
                foreach (Cell cell in unit.Cell.GetNeighbours(cellGrid.Cells))
                {
                    Vector3 cellPos = cell.gameObject.transform.position;
                    explosion = Instantiate(secondaryExplosionEffect, new Vector3(cellPos.x, cellPos.y, cellPos.z), Quaternion.identity);
                    foreach (Unit otherUnit in cell.GetCurrentUnits())
                    {
                        if (otherUnit != null)
                        {
                            otherUnit.DefendHandler(targeting.actorUnit, getAttackDamage(), AttackType.OTHER, false);
                        }
                    }
                }

                // The corpse itself takes a fixed 1 damage, whatever the card's attack damage is.
                unit.DefendHandler(targeting.actorUnit, 1, AttackType.OTHER, false);
            }
        }
    }

    public override List<ProjectionStats> GetAttackDamageDryRun(Unit actorUnit, Unit targetUnit, List<Cell> highlightCells)
    {
        int damage = getAttackDamage();
        List<ProjectionStats> projectionStats = new List<ProjectionStats>();
        foreach (Unit unit in gm.cellGridManager.Corpses.ToArray())
        {
            if (highlightCells.Contains(unit.Cell))
            {
                // Adds one entry per neighbouring unit per corpse, so a unit next to two corpses
                // appears twice, just as cardAction hits it twice. The corpse's own 1 damage is
                // not listed.
                foreach (Cell cell in unit.Cell.GetNeighbours(cellGrid.Cells))
                {
                    foreach (Unit other in cell.GetCurrentUnits())
                    {
                        if (other != null)
                        {
                            projectionStats.Add(new ProjectionStats(damage, (BaseUnit)other, 0));
                        }
                    }
                }
            }
        }
        return projectionStats;
    }

    public override void upgradeCard()
    {
        base.upgradeCard();
        attackDamage += 2;
    }
    public override Card.CardType getCardType()
    {
        return CardType.ATTACK;
    }

    public override Card.CardRarity getCardRarity()
    {
        return CardRarity.COMMON;
    }

    public override Card.CardFaction GetCardFaction()
    {
        return CardFaction.COUNTER_HORROR;
    }
}
