/*
 * Rare laser attack that hits the target for full damage and then bounces to nearby enemies at
 * half the previous hop's damage. cardAction only turns the ship and subscribes fireAction to
 * UnitTurningComplete, so damage, heat and visuals come after the turn. GetCustomDryRun repeats
 * the same bounce search to project each hop's damage without dealing it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TbsFramework.Cells;
using TbsFramework.Units;
using UnityEngine;

public class RefractingBeam : Card {
    public GameObject laserPrefab;

    public override void Start() {
        base.Start();
        CustomProjectionEnabled = true;
    }


    public override void cardAction() {
        base.cardAction();
        targeting.actorUnit.UnitTurningComplete += fireAction;
        targeting.actorUnit.lookAtTargetAnimation(targeting.targetedUnit.gameObject);
    }

    public override void upgradeCard() {
        base.upgradeCard();
        attackDamage += 4;
    }

     public void fireAction(object sender, EventArgs e)
    {
        addHeatCost();

        targeting.actorUnit.MarkAsAttacking(targeting.targetedUnit);
        // Unsubscribes at once so the handler runs only once per play.
        targeting.actorUnit.UnitTurningComplete -= fireAction;
        int attackDamage = getAttackDamage();
        targeting.targetedUnit.DefendHandler(targeting.actorUnit, attackDamage, AttackType.LASER);
        attackType = AttackType.LASER;

        //generate laser here
     
        LaserAnimation newLaser = Instantiate(laserPrefab, new Vector3(0, 0, 0), Quaternion.identity)
            .GetComponent<LaserAnimation>();

        newLaser.startObject = targeting.actorUnit.muzzles[0];
        newLaser.endObject = targeting.targetedUnit.gameObject;
        newLaser.Fire(.50f);
       
        Unit targeted = targeting.targetedUnit;
        List<Unit> attacked = new List<Unit>();
        attacked.Add(targeted);
        // Integer halving ends the chain: 20 damage bounces for 10, 5, 2 and 1, and the loop stops
        // at 0.
        attackDamage = attackDamage / 2;
        int barrier = 0;
        while (attackDamage != 0)
        {
            // Candidates are enemy units other than tails that are within 2 cells of the last unit
            // hit and not yet hit in this chain, so no unit is struck twice.
            List <Unit> units = cellGrid.GetPlayerEnemyUnitsExcludeTails().FindAll(u => targeted != null && u.Cell.GetDistance(targeted.Cell) <= 2 &&
                                                                              !attacked.Contains(u)
            );
            if (units.Count == 0)
            {
                break;
            }
            int distance = 100000000;
            Unit tempTargeted =  null;
            foreach (var unit in units)
            {
                // The strict < keeps the first of several equally near candidates, in list order.
                if (targeted != null && unit.Cell.GetDistance(targeted.Cell) < distance)
                {
                    tempTargeted = unit;
                    distance = unit.Cell.GetDistance(targeted.Cell);
                }
            }
            targeted = tempTargeted;
            attacked.Add(targeted);
            if (targeted != null)
            {
                targeted.DefendHandler(targeting.actorUnit, attackDamage, AttackType.LASER);
                attackType = AttackType.LASER;
                targeting.actorUnit.unitFiredThisTurn(AttackType.LASER,this);
                var newLaser2 = Instantiate(laserPrefab, new Vector3(0, 0, 0), Quaternion.identity)
                    .GetComponent<LaserAnimation>();
                // Each new beam starts where the previous one ended, which draws a chain.
                newLaser2.startObject = newLaser.endObject;
                newLaser2.endObject = targeted.gameObject;
                newLaser2.Fire(.50f);
                newLaser = newLaser2;
            }

            attackDamage = attackDamage / 2;
            // barrier caps the loop at 31 passes, on top of the halving.
            if (barrier == 30)
            {
                attackDamage = 0;
            }

            barrier++;
        }
       SoundEffectManager.instance.laserSound();
       // Card interaction is turned back on only after the whole chain resolves.
       gm.enableCardInteractability();
    }

    public override List<ProjectionStats> GetCustomDryRun(Unit actorUnit, Unit targetUnit)
    {
        List<ProjectionStats> stats = new List<ProjectionStats>();
        int attackDamage = getAttackDamage();

        // The first entry is the full-damage hit on the targetUnit argument. The hop search below
        // starts from targeting.targetedUnit.
        stats.Add(new ProjectionStats(attackDamage,(BaseUnit)targetUnit,0));
        attackDamage = attackDamage / 2;
        Unit targeted = targeting.targetedUnit;
        List<Unit> attacked = new List<Unit>();
        attacked.Add(targeted);
        int barrier = 0;
        while (attackDamage != 0)
        {
            List <Unit> units = cellGrid.GetPlayerEnemyUnitsExcludeTails().FindAll(u => targeted != null && u.Cell.GetDistance(targeted.Cell) <= 2 &&
                                                                              !attacked.Contains(u)
            );
            if (units.Count == 0)
            {
                break;
            }
            int distance = 100000000;
            Unit tempTargeted =  null;
            foreach (var unit in units)
            {
                if (targeted != null && unit.Cell.GetDistance(targeted.Cell) < distance)
                {
                    tempTargeted = unit;
                    distance = unit.Cell.GetDistance(targeted.Cell);
                }
            }
            targeted = tempTargeted;
            attacked.Add(targeted);
            if (targeted != null)
            {
                // Hops are chosen the same way as in fireAction, so they match the real chain if
                // the board does not change.
                stats.Add(new ProjectionStats(attackDamage,(BaseUnit)targeted,0));
            }

            attackDamage = attackDamage / 2;
            if (barrier == 30)
            {
                attackDamage = 0;
            }

            barrier++;
        }

        return stats;
    }

    public override CardType getCardType() {
        return CardType.ATTACK;
    }

    public override CardRarity getCardRarity() {
        return CardRarity.RARE;
    }

    public override CardFaction GetCardFaction() {
        return CardFaction.STELLARIUM_UNION;
    }
}
