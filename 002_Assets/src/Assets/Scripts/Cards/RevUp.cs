/*
 * Turns the acting unit toward its target and, once turning completes, fires a laser for
 * getAttackDamage. Each shot then raises attackDamage by effectTimes, so every later play of this
 * card hits harder.
 */
using System;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using TbsFramework.Cells;
using TbsFramework.Units;

public class RevUp : Card
{
    public GameObject laserPrefab;
    public override void Start()
    {
        base.Start();
    }

    public void fireAction(System.Object sender, EventArgs e)
    {
        addHeatCost();
        targeting.targetedUnit.DefendHandler(targeting.actorUnit, getAttackDamage(), AttackType.LASER);
        attackType = AttackType.LASER;
        targeting.actorUnit.MarkAsAttacking(targeting.targetedUnit);
        targeting.actorUnit.UnitTurningComplete -= fireAction;
        // The increase comes after the damage is dealt. With attackDamage 5 and effectTimes 1,
        // this shot deals from 5 and the next from 6.
        attackDamage += effectTimes;
        fireLaser(targeting.actorUnit, laserPrefab, targeting.targetedUnit);
    }

    public override void cardAction()
    {
        // Subscribed before the turn animation starts; fireAction removes itself after one shot.
        targeting.actorUnit.UnitTurningComplete += fireAction;
        targeting.actorUnit.lookAtTargetAnimation(targeting.targetedUnit.gameObject);
        base.cardAction();        
    }
    public override void applyDamage(System.Object sender, EventArgs e)
    {
    }
    public override void upgradeCard()
    {
        base.upgradeCard();
        // Upgrading raises the per-shot growth.
        effectTimes += 1;

    }
    public override Card.CardType getCardType()
    {
        return Card.CardType.ATTACK;
    }
    
    public override Card.CardRarity getCardRarity()
    {
        return Card.CardRarity.EPIC;
    }
    public override Card.CardFaction GetCardFaction()
    {
        return Card.CardFaction.VANGUARD;
    }
    
}
