/*
 * Laser attack card. Playing it subscribes fireAction to the actor's UnitTurningComplete event and
 * plays the turn-to-face animation. fireAction then pays heat, deals damage through the
 * DefendHandler overload that takes this card as the damage source, unsubscribes itself, and shows
 * the beam.
 */
using System;
using DG.Tweening;
using UnityEngine;


public class LaserFire : Card, DamageInterface
{
    public GameObject laserPrefab;

    public override void Start()
    {
        base.Start();
        // Set at Start, so the attack type is already laser before the card is ever played.
        attackType = AttackType.LASER;
    }

    public void fireAction(object sender, EventArgs e)
    {
        addHeatCost();
        // Passes this card, as a DamageInterface, so the defender can see where the damage came
        // from.
        targeting.targetedUnit.DefendHandler(targeting.actorUnit, getAttackDamage(), this, AttackType.LASER);
        targeting.actorUnit.MarkAsAttacking(targeting.targetedUnit);
        // Removing the handler makes each play fire exactly once, even though the actor turns
        // again later.
        targeting.actorUnit.UnitTurningComplete -= fireAction;
        fireLaser(targeting.actorUnit, laserPrefab, targeting.targetedUnit, false);
    }

    public override void upgradeCard()
    {
        base.upgradeCard();
        // Each upgrade adds 2 base damage.
        attackDamage += 2;
    }

    public override void cardAction()
    {
        // Subscribing comes before base.cardAction here, so the handler is in place before the
        // base play logic runs.
        targeting.actorUnit.UnitTurningComplete += fireAction;
        targeting.actorUnit.lookAtTargetAnimation(targeting.targetedUnit.gameObject);
        base.cardAction();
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
        return CardFaction.COUNTER_HORROR;
    }
}
