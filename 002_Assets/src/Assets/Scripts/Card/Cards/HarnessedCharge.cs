/*
 * Attack that converts all ChargeTick stacks on the actor into damage after the actor turns toward
 * the target. fireAction reads and removes every stack, then deals getAttackDamage of effectTimes
 * times the stack count. ConditionMet is true only when the current ship has a ChargeTick.
 * GetAttackDamageDryRun projects the same value without removing any stacks.
 */
using UnityEngine;
using System;
using TbsFramework.Units;

public class HarnessedCharge : Card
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

        ChargeTick chargeTick = targeting.actorUnit.gameObject.GetComponentInChildren<ChargeTick>();
        int ticks = 0;
        if (chargeTick != null) {
            ticks = chargeTick.getStack();
            // Stacks are consumed before damage, so a later play with no new charge passes 0. For
            // example, effectTimes 3 with 4 stacks passes 12.
            chargeTick.removeStack(chargeTick.getStack());
        }

        targeting.targetedUnit.DefendHandler(targeting.actorUnit, this.getAttackDamage(effectTimes*ticks), AttackType.OTHER, false);
        this.addHeatCost();
        targeting.actorUnit.MarkAsAttacking(targeting.targetedUnit);
        targeting.actorUnit.UnitTurningComplete -= fireAction;
        this.fireLaser(targeting.actorUnit, laserPrefab, targeting.targetedUnit);
    }
    
    public override bool ConditionMet() {
        if (gm.shipSelectionManager.currentShip == null) {
            return false;
        }
        return (gm.shipSelectionManager.currentShip.gameObject.GetComponentInChildren<ChargeTick>() != null);
    }

    public override int GetAttackDamageDryRun(Unit actorUnit, Unit targetUnit) {
        ChargeTick chargeTick = targeting.actorUnit.gameObject.GetComponentInChildren<ChargeTick>();
        int ticks = 0;
        if (chargeTick != null) {
            ticks = chargeTick.getStack();
            return this.getAttackDamage(effectTimes*ticks);
        }
        // Without a ChargeTick the projection calls getAttackDamage() with no argument, whereas
        // fireAction passes 0.
        return this.getAttackDamage();
    }


    public override void upgradeCard() {
        base.upgradeCard();
        energyCost -= 2;
    }

    public override CardType getCardType() {         return CardType.ATTACK;     }

    public override CardRarity getCardRarity() {         return CardRarity.RARE;     }

    public override CardFaction GetCardFaction() {         return CardFaction.STELLARIUM_UNION;     }
}
