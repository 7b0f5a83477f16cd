/*
 * Laser attack that turns the actor toward its target and, once the turn ends, deals damage and
 * fires the laser visual. If the target's armor is then gone, this card costs no energy for the
 * rest of combat. ConditionMet reports whether the target's armor plus shield is within the card's
 * damage.
 */
using System;
using TbsFramework.Cells;
using TbsFramework.Units;
using UnityEngine;

public class DeadlyFire : Card
{

    public GameObject laserPrefab;

    // Start is called before the first frame update
    public override void Start()
    {
        base.Start();

        attackType = AttackType.LASER;

    }



    public void fireAction(System.Object sender, EventArgs e)
    {
        targeting.targetedUnit.DefendHandler(targeting.actorUnit, getAttackDamage(), this, AttackType.LASER);

        targeting.actorUnit.MarkAsAttacking(targeting.targetedUnit);

        // This check runs after DefendHandler, so it sees the target's armor after this hit.
        if (targeting.targetedUnit.currentArmor <= 0)
        {
            setEnergyCostZeroForCombat(this.gameObject);
        }

        // Unsubscribing here keeps later turns of the same unit from firing this card again.
        targeting.actorUnit.UnitTurningComplete -= fireAction;
        fireLaser(targeting.actorUnit, laserPrefab, targeting.targetedUnit);
    }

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

        // Example: armor 4 and shield 2 against attackDamage 6 gives 6 <= 6, so the condition is
        // met.
        return targeting.targetedUnit.currentArmor + targeting.targetedUnit.currentShield <= attackDamage;
    }

    public override void upgradeCard()
    {
        base.upgradeCard();
        attackDamage += 3;

    }

    public override void cardAction()
    {
        base.cardAction();
        // The handler is subscribed before the turn animation starts, so fireAction receives the
        // completion event.
        targeting.actorUnit.UnitTurningComplete += fireAction;
        targeting.actorUnit.lookAtTargetAnimation(targeting.targetedUnit.gameObject);
        addHeatCost();
    }


    public override void applyDamage(System.Object sender, EventArgs e)
    {
        
    }

    public override CardType getCardType()
    {
        return CardType.ATTACK;
    }

    public override CardRarity getCardRarity()
    {
        return CardRarity.RARE;
    }

    public override CardFaction GetCardFaction()
    {
        return CardFaction.EXPEDITIONARIES;
    }
}
