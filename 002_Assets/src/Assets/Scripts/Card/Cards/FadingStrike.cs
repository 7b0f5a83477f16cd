/*
 * Laser attack that, after the actor turns toward the target, deals damage, fires the laser and
 * then puts the actor into stealth. Upgrading sets the heat cost to zero.
 */
using UnityEngine;
using System;
using TbsFramework.Units;

public class FadingStrike : Card
{
	public GameObject laserPrefab;

	public override void Start()
	{

		base.Start();
	}


    public override void cardAction() {
        base.cardAction();
        targeting.actorUnit.UnitTurningComplete += fireAction;
        targeting.actorUnit.lookAtTargetAnimation(targeting.targetedUnit.gameObject);
    }


    public void fireAction(object sender, System.EventArgs e) {
        // The handler detaches itself first, so it runs once per play even though cardAction
        // attaches it again each time.
        targeting.actorUnit.UnitTurningComplete -= fireAction;
        this.addHeatCost();
        targeting.targetedUnit.DefendHandler(targeting.actorUnit, this.getAttackDamage(), AttackType.LASER, false);
	    attackType = AttackType.LASER;
        this.fireLaser(targeting.actorUnit, laserPrefab);
        // Stealth is entered only after damage and the laser have been dealt.
        targeting.actorUnit.enterStealth();
    }

    public override void applyDamage(object sender, System.EventArgs e) {

    }

    public override void upgradeCard() {
        base.upgradeCard();
        heatCost = 0;
    }

    public override CardType getCardType() {         return CardType.ATTACK;     }

    public override CardRarity getCardRarity() {         return CardRarity.COMMON;     }

    public override CardFaction GetCardFaction() {         return CardFaction.STELLARIUM_UNION;     }
}
