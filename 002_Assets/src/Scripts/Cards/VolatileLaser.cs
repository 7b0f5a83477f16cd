/*
 * A laser attack that waits for the actor to finish turning to the target. fireAction charges
 * heat, damages the target, starts the laser visual and unsubscribes itself. Afterwards, if the
 * actor's armor is above 5, the actor takes statusStacks of damage of type OTHER with no attacker.
 */
using TbsFramework.Cells;
using UnityEngine;

public class VolatileLaser : Card
{
    public GameObject laserPrefab;
    public override void Start()
    {
        base.Start();
    }

    public void fireAction(object sender, System.EventArgs e)
    {
        addHeatCost();
        targeting.targetedUnit.DefendHandler(targeting.actorUnit, getAttackDamage(), AttackType.LASER);
        attackType = AttackType.LASER;
        targeting.actorUnit.MarkAsAttacking(targeting.targetedUnit);
        // The handler removes itself so each play fires only once.
        targeting.actorUnit.UnitTurningComplete -= fireAction;
        fireLaser(targeting.actorUnit, laserPrefab, targeting.targetedUnit);

        // The armor check uses the actor's own armor and strictly greater than 5, so an actor at
        // exactly 5 armor takes no self-damage.
        if (targeting.actorUnit.currentArmor > 5)
        {


            targeting.actorUnit.DefendHandler(null, statusStacks, AttackType.OTHER, true);


            
            
        }
    }
    public override void cardAction()
    {
        // Subscribing before the turn animation starts means fireAction runs when the turn
        // completes.
        targeting.actorUnit.UnitTurningComplete += fireAction;
        targeting.actorUnit.lookAtTargetAnimation(targeting.targetedUnit.gameObject);
        base.cardAction();

    }
    public override void applyDamage(object sender, System.EventArgs e)
    {

    }
    public override void upgradeCard()
    {
        base.upgradeCard();
        // An upgrade sets the self-damage amount to exactly 1, not an increment.
        statusStacks = 1;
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
