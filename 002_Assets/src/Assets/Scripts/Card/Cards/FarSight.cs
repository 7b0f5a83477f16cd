/*
 * Laser attack whose damage grows with range: each cell of distance beyond the first adds one
 * point to getAttackDamage. cardAction subscribes fireAction to the actor's turn-complete event.
 * GetAttackDamageDryRun uses the same distance formula for projections.
 */
using UnityEngine;
using System;
using TbsFramework.Units;

public class FarSight : Card
{
	public GameObject laserPrefab;

	public override void Start()
	{

		base.Start();

	    attackType = AttackType.LASER;
	}

    public void fireAction(object sender, System.EventArgs e) {
        this.addHeatCost();

        int distance = targeting.actorUnit.Cell.GetDistance(targeting.targetedUnit.Cell);
        // Adjacent targets get no bonus: distance 1 gives max(0,0)=0, distance 5 adds 4, and the
        // max keeps a distance of 0 from going negative.
        distance = Math.Max(0, distance-1);
        targeting.targetedUnit.DefendHandler(targeting.actorUnit, this.getAttackDamage()+distance, this, AttackType.LASER);
        targeting.actorUnit.MarkAsAttacking(targeting.targetedUnit);
        targeting.actorUnit.UnitTurningComplete -= fireAction;
        this.fireLaser(targeting.actorUnit, laserPrefab, targeting.targetedUnit);
    }


    public override void cardAction() {
        targeting.actorUnit.UnitTurningComplete += fireAction;
        targeting.actorUnit.lookAtTargetAnimation(targeting.targetedUnit.gameObject);
        base.cardAction();
    }

    public override int GetAttackDamageDryRun(Unit actorUnit, Unit targetUnit) {
        int distance = actorUnit.Cell.GetDistance(targetUnit.Cell);
        distance = Math.Max(0, distance-1);
        return this.getAttackDamage()+distance;
    }  

    public override void applyDamage(object sender, System.EventArgs e) {

    }

    public override void upgradeCard() {
        base.upgradeCard();
        // Upgrading extends range by 2, which also allows larger distance bonuses.
        range+=2;
    }

    public override CardType getCardType() {         return CardType.ATTACK;     }

    public override CardRarity getCardRarity() {         return CardRarity.COMMON;     }

    public override CardFaction GetCardFaction() {         return CardFaction.EXPEDITIONARIES;     }
}
