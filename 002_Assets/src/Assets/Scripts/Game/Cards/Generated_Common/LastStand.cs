/*
 * Laser attack that deals bonus damage while the acting ship's armor is low. statusStacks works as
 * the armor threshold and effectTimes as the bonus. Playing it waits for the actor's turn-to-face
 * animation through UnitTurningComplete, and fireAction then deals the damage and shows the beam.
 * GetAttackDamageDryRun and ConditionMet repeat the same armor test, so previews and highlighting
 * match the real shot.
 */
using System;
using DG.Tweening;
using UnityEngine;
using TbsFramework.Units;

public class LastStand : Card
{
    public GameObject laserPrefab;

    public override void Start()
    {
        base.Start();
        if (gm != null)
        {
        }
    }

    public void fireAction(object sender, EventArgs e)
    {
        int additionalDamage = 0;
        // The bonus applies when armor is at or below the threshold. With statusStacks 5, armor 4,
        // attackDamage 6 and effectTimes 4, the call below is getAttackDamage(10). At armor 6 it
        // stays getAttackDamage(6).
        if(targeting.actorUnit.currentArmor <= statusStacks)
        {
            additionalDamage = effectTimes;
        }

        targeting.targetedUnit.DefendHandler(targeting.actorUnit, getAttackDamage(attackDamage + additionalDamage), AttackType.LASER, false);
        attackType = AttackType.LASER;
        addHeatCost();
        targeting.actorUnit.MarkAsAttacking(targeting.targetedUnit);
        // Unhooking keeps the shot from firing again on the actor's later turns.
        targeting.actorUnit.UnitTurningComplete -= fireAction;

        fireLaser(targeting.actorUnit, laserPrefab, targeting.targetedUnit, false);
    }

    /// <summary>
    /// Returns the same damage fireAction would deal, without applying it, using the given actor's
    /// armor.
    /// </summary>
    public override int GetAttackDamageDryRun(Unit actorUnit, Unit targetUnit)
    {
        int additionalDamage = 0;
        if (actorUnit.currentArmor <= statusStacks)
        {
            additionalDamage = effectTimes;
        }

        return getAttackDamage(attackDamage + additionalDamage);
    }

    /// <summary>
    /// Tests the selected ship, not a targeting actor, and reports false when no ship is selected.
    /// </summary>
    public override bool ConditionMet()
    {
        if (gm.shipSelectionManager.currentShip == null)
        {
            return false;
        }

        return gm.shipSelectionManager.currentShip.currentArmor <= statusStacks;        
    }

    public override void cardAction()
    {
        targeting.actorUnit.UnitTurningComplete += fireAction;
        targeting.actorUnit.lookAtTargetAnimation(targeting.targetedUnit.gameObject);
        base.cardAction();
    }

    /// <summary>
    /// Empty because the damage is applied in fireAction.
    /// </summary>
    public override void applyDamage(object sender, EventArgs e)
    {
    }

    public override void upgradeCard()
    {
        base.upgradeCard();
        attackDamage += 2;
        // An upgrade raises both the base damage and the low-armor bonus by 2. The armor threshold
        // stays the same.
        effectTimes += 2;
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
        return CardFaction.VANGUARD;
    }
}
