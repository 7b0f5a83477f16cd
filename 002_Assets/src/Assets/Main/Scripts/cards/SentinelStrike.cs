/*
 * Attack card that turns the actor toward the target and, once the turn completes, fires one
 * cannon shot per muzzle. applyDamage then deals cannon damage to the targeted unit and
 * replenishes the actor's shield. The shield is therefore replenished on each call to applyDamage.
 */
using System;
using TbsFramework.Cells;
using TbsFramework.Grid;
using UnityEngine;
using static UnityEngine.GraphicsBuffer;

public class SentinelStrike : Card
{
    public GameObject canonPrefab;

    public override void Start()
    {
        base.Start();
    }

    public override void cardAction()
    {
        base.cardAction();
        targeting.actorUnit.MarkAsAttacking(targeting.targetedUnit);
        // The handler is subscribed before the turning animation starts, so the completion event
        // is not missed.
        targeting.actorUnit.UnitTurningComplete += fireAction;
        targeting.actorUnit.lookAtTargetAnimation(targeting.targetedUnit.gameObject);
    }

    public void fireAction(object sender, EventArgs e)
    {
        addHeatCost();
        targeting.actorUnit.MarkAsAttacking(targeting.targetedUnit);
        // Unsubscribing here makes fireAction run only once per play, even though the actor's
        // event keeps firing on later turns.
        targeting.actorUnit.UnitTurningComplete -= fireAction;

        int count = 0;
        // Only the first muzzle passes true. With three muzzles, one shot gets true and two get
        // false.
        foreach (GameObject muzzlePoint in targeting.actorUnit.muzzles)
        {
            if (count == 0)
                fireCanon(targeting.actorUnit, canonPrefab, true, targeting.targetedUnit, false, false);
            else
                fireCanon(targeting.actorUnit, canonPrefab, false, targeting.targetedUnit, false, false);

            count++;
        }
    }

    public override void applyDamage(object sender, EventArgs e)
    {
        targeting.targetedUnit.DefendHandler(targeting.actorUnit, getAttackDamage(), AttackType.CANON, false);
        attackType = AttackType.CANON;

        targeting.actorUnit.replenishShield(getShieldGain());
    }

    public override void upgradeCard()
    {
        base.upgradeCard();
        // The upgrade sets the damage to exactly 10 instead of adding to it.
        attackDamage = 10;
    }

    public override CardType getCardType()
    {
        return CardType.ATTACK;
    }

    public override CardRarity getCardRarity()
    {
        return CardRarity.COMMON;
    }

    public override CardFaction GetCardFaction()
    {
        return CardFaction.INDUSTRIALS;
    }
}
