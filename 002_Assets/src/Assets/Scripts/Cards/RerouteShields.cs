/*
 * Drains the acting unit's current shield by hitting the unit itself with laser damage equal to
 * that shield. Once the unit finishes turning toward its target, it fires a laser that deals the
 * same amount. cardAction stores the amount in attackDamage, and fireAction, driven by the
 * UnitTurningComplete event, uses it and then unsubscribes itself.
 */
using System;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using TbsFramework.Cells;
using TbsFramework.Units;

public class RerouteShield: Card, DamageInterface
{
    public GameObject laserPrefab;
    /// <summary>
    /// Holds the actor's shield value as read at play time, before the self-hit lowers it.
    /// </summary>
    private int currentShield;
    public override void Start()
    {
        base.Start();
    }
    public override int GetAttackDamageDryRun(Unit actorUnit, Unit targetUnit)
    {
        // Ignores both parameters and returns the shield of targeting.actorUnit, which matches the
        // amount cardAction will send.
        return targeting.actorUnit.currentShield;
    }
    public override void cardAction()
    {
        base.cardAction();
        currentShield = targeting.actorUnit.currentShield;
        // The card itself is passed as the damage source to DefendHandler on the actor's own unit.
        targeting.actorUnit.DefendHandler(targeting.actorUnit, currentShield, this, AttackType.LASER);
        // The handler is subscribed before the turn animation starts, so the shot fires when
        // turning completes.
        targeting.actorUnit.UnitTurningComplete += fireAction;
        targeting.actorUnit.lookAtTargetAnimation(targeting.targetedUnit.gameObject);
        // Set after the self-hit so that getAttackDamage in fireAction works from the pre-drain
        // shield value.
        attackDamage = currentShield;
    }

    public void fireAction(System.Object sender, EventArgs e)
    {
        addHeatCost();
        targeting.targetedUnit.DefendHandler(targeting.actorUnit, getAttackDamage(), AttackType.LASER);
        attackType = AttackType.LASER;
        targeting.actorUnit.MarkAsAttacking(targeting.targetedUnit);
        // Unsubscribing keeps later turns of this unit from firing this card again.
        targeting.actorUnit.UnitTurningComplete -= fireAction;
        fireLaser(targeting.actorUnit, laserPrefab, targeting.targetedUnit);
    }

    public override void upgradeCard()
    {
        base.upgradeCard();
        // Upgrading lowers the energy cost by one.
        energyCost -=1;

    }
    public override Card.CardType getCardType()
    {
        return Card.CardType.ATTACK;
    }
    
    public override Card.CardRarity getCardRarity()
    {
        return Card.CardRarity.COMMON;
    }
    public override Card.CardFaction GetCardFaction()
    {
        return Card.CardFaction.INDUSTRIALS;
    }
}
