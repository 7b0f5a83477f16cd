/*
 * Attack card that turns the acting ship toward its target and fires a timed volley of canon shots
 * once the turn finishes. cardAction subscribes a handler to UnitTurningComplete, and that handler
 * removes itself after its first run. The handler starts a coroutine that calls fireAction
 * effectTimes times, 0.2 seconds apart, and adds heat only after the last call. Each canon that
 * hits reports back through applyDamage, which deals the damage.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using TbsFramework.Cells;
using TbsFramework.Units;
using UnityEngine;

public class QuickShots : Card {
    public GameObject canonPrefab;

    public override void Start() {
        base.Start();

        attackType = AttackType.CANON;
    }

    public override void cardAction() {
        targeting.actorUnit.MarkAsAttacking(targeting.targetedUnit);
        // Subscribed before the turn animation starts so the completion event is not missed.
        targeting.actorUnit.UnitTurningComplete += ActorUnitOnUnitTurningComplete;
        targeting.actorUnit.lookAtTargetAnimation(targeting.targetedUnit.gameObject);
        base.cardAction();
    }

    private void ActorUnitOnUnitTurningComplete(object sender, EventArgs e) {
        StartCoroutine(delayedAttacks(0.1f));
        targeting.actorUnit.UnitTurningComplete -= ActorUnitOnUnitTurningComplete;
    }

    private IEnumerator delayedAttacks(float time) {
        for (int i = 0; i < effectTimes; i++) {
            yield return new WaitForSeconds(0.2f);
            fireAction();
        }

        addHeatCost();
    }

    public void fireAction() {
        targeting.actorUnit.MarkAsAttacking(targeting.targetedUnit);

        // count is zero only for the first canon of a call, so only that canon gets true as the
        // third argument of fireCanon. Each call fires effectTimes canons per muzzle: 2 muzzles
        // with effectTimes 3 give 6 canons.
        int count = 0;
        for (int i = 0; i < effectTimes; i++) {
            foreach (var muzzle in targeting.actorUnit.muzzles) {
                if (count == 0) {
                    fireCanon(targeting.actorUnit, canonPrefab, true, targeting.targetedUnit, false, false);
                }
                else {
                    fireCanon(targeting.actorUnit, canonPrefab, false, targeting.targetedUnit, false, false);
                }

                count++;
            }
        }
    }

    public override void applyDamage(object sender, EventArgs e) {
        // The canon that hit is the sender, and the damage goes to that canon's targetUnit.
        Canon canon = (Canon) sender;
        int attackDamage = getAttackDamage();
        canon.targetUnit.DefendHandler(targeting.actorUnit, attackDamage, AttackType.CANON, false);
    }

    public override int GetAttackDamageDryRun(Unit actorUnit, Unit targetUnit) {
        // The projection multiplies one hit by effectTimes: 4 damage with effectTimes 3 gives 12.
        return getAttackDamage() * effectTimes;
    }

    public override void upgradeCard() {
        base.upgradeCard();
        heatCost--;
    }

    public override CardType getCardType() {
        return CardType.ATTACK;
    }

    public override CardRarity getCardRarity() {
        return CardRarity.COMMON;
    }

    public override CardFaction GetCardFaction() {
        return CardFaction.COUNTER_HORROR;
    }
}
