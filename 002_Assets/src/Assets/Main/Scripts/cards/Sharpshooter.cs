/*
 * Laser attack card that is playable only when the target is exactly range cells away. Damage is
 * dealt directly in fireAction, so applyDamage is empty. A hit at exactly range raises this
 * instance's attackDamage by effectTimes and its range by one.
 */
using System;
using TbsFramework.Grid;
using UnityEngine;
using static UnityEngine.GraphicsBuffer;

public class Sharpshooter : Card
{
    public GameObject laserPrefab;

    public override void Start()
    {
        base.Start();
        attackType = AttackType.LASER;
    }

    public void fireAction(object sender, EventArgs e)
    {
        addHeatCost();
        // The distance is measured before the damage and the laser, so the growth check uses the
        // distance at the moment of firing.
        var hexDist = targeting.actorUnit.Cell.GetDistance(targeting.targetedUnit.Cell);
        targeting.targetedUnit.DefendHandler(targeting.actorUnit, getAttackDamage(), this, AttackType.LASER);
        targeting.actorUnit.MarkAsAttacking(targeting.targetedUnit);
        targeting.actorUnit.UnitTurningComplete -= fireAction;
        fireLaser(targeting.actorUnit, laserPrefab, targeting.targetedUnit, false);

        // Example: with range 3, damage 5 and effectTimes 2, a hit from 3 cells sets the damage to
        // 7 and the range to 4.
        if (hexDist == range)
        {
            attackDamage += effectTimes;
            range++;
        }
    }

    public override void cardAction()
    {
        // Here the handler is subscribed and the turn started before base.cardAction runs.
        targeting.actorUnit.UnitTurningComplete += fireAction;
        targeting.actorUnit.lookAtTargetAnimation(targeting.targetedUnit.gameObject);

        base.cardAction();
    }

    public override bool ConditionMet()
    {
        // With no unit targeted the condition fails, rather than reading the Cell of a null unit.
        if (targeting.targetedUnit == null)
            return false;

        return targeting.actorUnit.Cell.GetDistance(targeting.targetedUnit.Cell) == range;
    }

    public override void applyDamage(object sender, EventArgs e)
    {
    }

    public override void upgradeCard()
    {
        base.upgradeCard();
        // The upgrade adds one base damage and one to the per-hit growth.
        attackDamage++;
        effectTimes++;
    }

    public override CardType getCardType()
    {
        return CardType.ATTACK;
    }

    public override CardRarity getCardRarity()
    {
        return CardRarity.EPIC;
    }

    public override CardFaction GetCardFaction()
    {
        return CardFaction.EXPEDITIONARIES;
    }
}
