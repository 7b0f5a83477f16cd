/*
 * Laser attack that waits for the actor to finish turning toward the target before dealing damage
 * and heat. If the actor was in stealth when the shot started, the card's own attackDamage grows
 * by effectTimes, so the bonus stays on this card object for later plays. Its displayed stats are
 * then refreshed for the current ship.
 */
using UnityEngine;
using System;
using TbsFramework.Units;

public class ExposeWeakness : Card
{
	public GameObject laserPrefab;

	public override void Start()
	{

		base.Start();
	}


    public override void cardAction() {
        base.cardAction();
        targeting.actorUnit.UnitTurningComplete += applyDamage;
        targeting.actorUnit.lookAtTargetAnimation(targeting.targetedUnit.gameObject);
    }

    public override void applyDamage(object sender, System.EventArgs e) {
        // Stealth is read before DefendHandler and fireLaser run, so the bonus depends on the
        // state the shot started in.
        bool toUnstealth = targeting.actorUnit.stealthMode;
        targeting.actorUnit.UnitTurningComplete -= applyDamage;
        this.addHeatCost();
        targeting.targetedUnit.DefendHandler(targeting.actorUnit, this.getAttackDamage(), AttackType.LASER, false);
	    attackType = AttackType.LASER;
        this.fireLaser(targeting.actorUnit, laserPrefab, null);
        if (toUnstealth) {
            attackDamage += effectTimes;
        }
        setModifiedStats(gm.shipSelectionManager.currentShip);

    }

    public override bool ConditionMet() {
        if (gm.shipSelectionManager.currentShip == null) {
            return false;
        }
        return gm.shipSelectionManager.currentShip.stealthMode;
    }

    public override void upgradeCard() {
        base.upgradeCard();
        effectTimes+=2;
    }

    public override CardType getCardType() {         return CardType.ATTACK;     }

    public override CardRarity getCardRarity() {         return CardRarity.COMMON;     }

    public override CardFaction GetCardFaction() {         return CardFaction.STELLARIUM_UNION;     }
}
