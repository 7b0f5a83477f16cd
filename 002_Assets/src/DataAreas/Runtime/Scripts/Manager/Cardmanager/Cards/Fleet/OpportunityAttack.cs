/*
 * Plasma attack card that deals double damage when the target carries a LockOnTick. cardAction
 * subscribes fireAction to the actor's UnitTurningComplete event and then turns the actor toward
 * the target. When the turn ends, fireAction pays heat, removes itself from the event and fires
 * one plasma projectile per muzzle. applyDamage runs for each hit and expects the hitting Canon as
 * sender. ConditionMet reports the same lock-on test so the bonus can be shown before play.
 */
using System;
using UnityEngine;
using TbsFramework.Units;
using TbsFramework.UnitSkills;

//HMS Bonaventure

public class OpportunityAttack : Card
{
    public GameObject plasmaPrefab;
    public override void Start()
    {
        base.Start();

        if (!(gm == null))
        {

        }
    }

    public void fireAction(System.Object sender, System.EventArgs e)
    {
        addHeatCost();

        targeting.actorUnit.MarkAsAttacking(targeting.targetedUnit);
        // Removing the handler keeps later UnitTurningComplete events of the same unit from firing
        // this card again.
        targeting.actorUnit.UnitTurningComplete -= fireAction;

        // i counts muzzles so only the first shot passes true as firePlasma's third argument; with
        // three muzzles the calls get true, false, false.
        int i = 0;
        foreach (var item in targeting.actorUnit.muzzles)
        {
            if (i == 0)
            {
                firePlasma(targeting.actorUnit, plasmaPrefab, true, targeting.targetedUnit, false);
            }
            else
            {
                firePlasma(targeting.actorUnit, plasmaPrefab, false, targeting.targetedUnit, false);
            }

            i++;
        }
    }
    public override void cardAction()
    {
        targeting.actorUnit.MarkAsAttacking(targeting.targetedUnit);
        // Subscribing before lookAtTargetAnimation means the handler is already in place when the
        // turn completes.
        targeting.actorUnit.UnitTurningComplete += fireAction;
        targeting.actorUnit.lookAtTargetAnimation(targeting.targetedUnit.gameObject);

        base.cardAction();
    }

    public override void applyDamage(System.Object sender, System.EventArgs e)
    {
        Canon canon = (Canon)sender;

        // The lock-on bonus is read from the card's targeted unit, while damage goes to the
        // Canon's targetUnit.
        LockOnTick locktick = targeting.targetedUnit.gameObject.GetComponentInChildren<LockOnTick>();

        int bonus = 1;
        if (locktick != null)
        {
            bonus = 2;
        }

        // Mathf.Max stops a negative result from reaching DefendHandler; with attackDamage 4 and a
        // LockOnTick, getAttackDamage receives 8.
        int damage = Mathf.Max(getAttackDamage(attackDamage * bonus), 0);
        canon.targetUnit.DefendHandler(targeting.actorUnit, damage, AttackType.PLASMA);
        attackType = AttackType.PLASMA;
    }

    public override bool ConditionMet()
    {
        // With no active targeting or no target, the condition is false.
        if (!targeting.isTargeting) return false;
        if (targeting.targetedUnit == null) return false;
        return targeting.targetedUnit.gameObject.GetComponentInChildren<LockOnTick>() != null;
    }

    public override int GetAttackDamageDryRun(Unit actorUnit, Unit targetUnit)
    {
        // The preview uses the same lock-on test as applyDamage but without the zero clamp.
        LockOnTick locktick = targeting.targetedUnit.gameObject.GetComponentInChildren<LockOnTick>();

        int bonus = 1;
        if (locktick != null)
        {
            bonus = 2;
        }

        return getAttackDamage(attackDamage * bonus);
    }

    public override void upgradeCard()
    {
        base.upgradeCard();
        attackDamage += 3;
        cardRemainsInHand = true;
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
        return CardFaction.DOMINION;
    }
}
