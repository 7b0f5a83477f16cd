/*
 * Laser attack that fires once the actor has turned to face the target, then marks both sides with
 * lock-on status. fireAction is hooked onto UnitTurningComplete in cardAction. It deals damage,
 * fires the laser and adds statusStacks of LockOnTick to the actor and then to the target,
 * creating the tick through tickManager when none exists. applyDamage is empty because damage is
 * dealt directly in fireAction.
 */
using UnityEngine;
using System;
using TbsFramework.Units;

public class ExposingShot : Card
{
	public GameObject laserPrefab;

	public override void Start()
	{

		base.Start();
	}

    public void fireAction(object sender, System.EventArgs e) {
        this.addHeatCost();
        targeting.targetedUnit.DefendHandler(targeting.actorUnit, this.getAttackDamage(), AttackType.LASER, false);
	    attackType = AttackType.LASER;
        targeting.actorUnit.MarkAsAttacking(targeting.targetedUnit);
        // Unsubscribing inside the handler makes it run once per play instead of again on the
        // unit's next turning animation.
        targeting.actorUnit.UnitTurningComplete -= fireAction;
        this.fireLaser(targeting.actorUnit, laserPrefab, targeting.targetedUnit);

        LockOnTick tick = targeting.actorUnit.gameObject.GetComponentInChildren<LockOnTick>();
        if (tick == null)
        {
            tick = (LockOnTick)tickManager.addStatus(targeting.actorUnit, "lockontick");
        }
        tick.addStack(statusStacks);

        tick = targeting.targetedUnit.gameObject.GetComponentInChildren<LockOnTick>();
        if (tick == null)
        {
            tick = (LockOnTick)tickManager.addStatus(targeting.targetedUnit, "lockontick");
        }

        tick.addStack(statusStacks);

    }


    public override void cardAction() {
        targeting.actorUnit.UnitTurningComplete += fireAction;
        targeting.actorUnit.lookAtTargetAnimation(targeting.targetedUnit.gameObject);
        base.cardAction();
    }

    public override void applyDamage(object sender, System.EventArgs e) {

    }

    public override void upgradeCard() {
        base.upgradeCard();
        attackDamage+=4;
    }

    public override CardType getCardType() {         return CardType.ATTACK;     }

    public override CardRarity getCardRarity() {         return CardRarity.RARE;     }

    public override CardFaction GetCardFaction() {         return CardFaction.VANGUARD;     }
}
