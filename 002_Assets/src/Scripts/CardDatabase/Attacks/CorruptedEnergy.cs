/*
 * A laser attack that also hurts its user. After the actor finishes turning toward the target,
 * fireAction damages the target, fires the laser and then deals the same amount to the actor. Both
 * hits use the DefendHandler overload that receives this card as the damage source.
 */
using System;
using TbsFramework.Grid;
using TbsFramework.Units;
using UnityEngine;

public class CorruptedEnergy : Card, DamageInterface
{
    public GameObject laserPrefab;
    // Start is called before the first frame update
    public override void Start()
    {
        base.Start();
    }

    public override void cardAction()
    {
        // The handler is attached before the turn starts and before base.cardAction runs, so it is
        // in place when UnitTurningComplete fires.
        targeting.actorUnit.UnitTurningComplete += fireAction;
        targeting.actorUnit.lookAtTargetAnimation(targeting.targetedUnit.gameObject);
        base.cardAction();
    }

    public void fireAction(object sender, EventArgs e)
    {
        addHeatCost();
        targeting.targetedUnit.DefendHandler(targeting.actorUnit, getAttackDamage(), this, AttackType.LASER);
        targeting.actorUnit.MarkAsAttacking(targeting.targetedUnit);
        // Detaching inside the handler stops one play from firing again on a later turn.
        targeting.actorUnit.UnitTurningComplete -= fireAction;
        fireLaser(targeting.actorUnit, laserPrefab, targeting.targetedUnit, false);
        targeting.actorUnit.DefendHandler(targeting.actorUnit, getAttackDamage(), this, AttackType.LASER);
    }

    public override void upgradeCard()
    {
        base.upgradeCard();
        attackDamage += 4;
    }
    public override Card.CardType getCardType()
    {
        return CardType.ATTACK;
    }

    public override Card.CardRarity getCardRarity()
    {
        return CardRarity.COMMON;
    }

    public override Card.CardFaction GetCardFaction()
    {
        return CardFaction.JINXED;
    }
}
