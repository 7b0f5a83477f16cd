/*
 * Laser attack that also adds attack drone stacks to the ship that fires. cardAction hooks
 * fireAction to the actor's UnitTurningComplete event, starts the look-at animation and plays the
 * drones-added sound. fireAction then deals damage, unhooks itself, shows the beam and adds
 * statusStacks drone stacks.
 */
using System;
using DG.Tweening;
using UnityEngine;

public class LethalIntent : Card
{
    public GameObject laserPrefab;
    public override void Start()
    {
        base.Start();
        if (gm != null)
        {
        }

        attackType = AttackType.LASER;
    }

    public void fireAction(object sender, EventArgs e)
    {
        addHeatCost();
        // Passes this card as the damage source through the DamageInterface overload of
        // DefendHandler.
        targeting.targetedUnit.DefendHandler(targeting.actorUnit, getAttackDamage(), this, AttackType.LASER);
        targeting.actorUnit.MarkAsAttacking(targeting.targetedUnit);
        targeting.actorUnit.UnitTurningComplete -= fireAction;
        fireLaser(targeting.actorUnit, laserPrefab, targeting.targetedUnit, false);

        // Looks for an existing drone status among the actor's children first, so repeat plays add
        // to one status and do not create a second one.
        AttackDroneTick tick = targeting.actorUnit.gameObject.GetComponentInChildren<AttackDroneTick>();

        if(tick == null)
        {
            // The string id tells the tick manager which status to create, and the result is cast
            // to AttackDroneTick.
            tick = (AttackDroneTick)tickManager.addStatus(targeting.actorUnit, "attackdronetick");
        }

        tick.addStack(statusStacks);

    }

    public override void cardAction()
    {
        base.cardAction();

        //grab the actor.
        targeting.actorUnit.UnitTurningComplete += fireAction;

        targeting.actorUnit.lookAtTargetAnimation(targeting.targetedUnit.gameObject);

        // This sound plays when the card is played, before the drones are added in fireAction.
        SoundEffectManager.instance.dronesAdded();
    }

    public override void applyDamage(object sender, EventArgs e)
    {
    }

    public override void upgradeCard()
    {
        base.upgradeCard();
        // Each upgrade adds 2 drone stacks per play.
        statusStacks += 2;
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
        return CardFaction.EXPEDITIONARIES;
    }
}
