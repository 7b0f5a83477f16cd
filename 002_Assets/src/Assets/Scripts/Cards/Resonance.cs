/*
 * Turns the acting unit toward its target, then fires one plasma shot per muzzle once turning
 * completes. Each hit reaches applyDamage with a Canon as sender. After damage, the card's
 * attackDamage grows by effectTimes if the target's armor is gone, so later shots hit harder.
 * ConditionMet reports whether the target's armor plus shield is within attackDamage.
 */
using System;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using TbsFramework.Cells;
using TbsFramework.Units;

public class Resonance : Card
{
    public GameObject plasmaPrefab;
    public override void Start()
    {
        base.Start();
    }

    public void fireAction(System.Object sender, EventArgs e)
    {
        addHeatCost();
        targeting.actorUnit.MarkAsAttacking(targeting.targetedUnit);
        targeting.actorUnit.UnitTurningComplete -= fireAction;
        // Only the first muzzle passes true to firePlasma; every other muzzle passes false.
        int muzzleIndex = 0;
        foreach (GameObject muzzle in targeting.actorUnit.muzzles)
        {
            if (muzzleIndex == 0)
            {
                firePlasma(targeting.actorUnit, plasmaPrefab, true, targeting.targetedUnit); 
            }
            else
            {
                firePlasma(targeting.actorUnit, plasmaPrefab, false, targeting.targetedUnit); 
            }
            muzzleIndex++;
        }
    }

    public override void cardAction()
    {
        // MarkAsAttacking is also called in fireAction, so it runs both before and after the turn.
        targeting.actorUnit.MarkAsAttacking(targeting.targetedUnit);
        targeting.actorUnit.UnitTurningComplete += fireAction;
        targeting.actorUnit.lookAtTargetAnimation(targeting.targetedUnit.gameObject);
        // base.cardAction runs last, after the fire handler is subscribed and the turn has
        // started.
        base.cardAction();        
    }
    /// <summary>
    /// Returns false when not targeting or when no unit is targeted. For example, armor 3 plus
    /// shield 2 against attackDamage 5 gives true.
    /// </summary>
    public override bool ConditionMet()
    {
        if (!targeting.isTargeting)
        {
            return false;
        }
        if (targeting.targetedUnit == null)
        {
            return false;
        }
        return targeting.targetedUnit.currentArmor + targeting.targetedUnit.currentShield <= attackDamage;

    }
    public override void applyDamage(System.Object sender, EventArgs e)
    {
        // The cast assumes the sender is always a Canon; any other sender throws.
        Canon canon = (Canon) sender;
        canon.targetUnit.DefendHandler(targeting.actorUnit, getAttackDamage(), AttackType.PLASMA);
        attackType = AttackType.PLASMA;
        // Armor is checked after the hit, and the increase persists on the card's field. With
        // attackDamage 4 and effectTimes 2, the next shot uses 6 once the armor reaches 0.
        if (canon.targetUnit.currentArmor <= 0)
        {
            attackDamage += effectTimes;
        }
    }
    public override void upgradeCard()
    {
        base.upgradeCard();
        // Upgrading sets rewindCard.
        rewindCard = true;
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
        return Card.CardFaction.DOMINION;
    }
    
}
