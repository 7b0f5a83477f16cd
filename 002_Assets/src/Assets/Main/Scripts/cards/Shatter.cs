/*
 * Plasma attack card that needs the target to carry at least effectTimes status effects. After the
 * turn it fires one plasma shot per muzzle. On each hit, the target's status count is checked
 * again. If the count still passes and the targeted unit has no DisableTick, one disable stack is
 * added. The plasma damage is dealt after that check.
 */
using System;
using TbsFramework.Grid;
using UnityEngine;
using static UnityEngine.GraphicsBuffer;

public class Shatter : Card
{
    public GameObject plasmaPrefab;

    public override void Start()
    {
        base.Start();
    }

    public void fireAction(object sender, EventArgs e)
    {
        addHeatCost();
        targeting.actorUnit.MarkAsAttacking(targeting.targetedUnit);
        targeting.actorUnit.UnitTurningComplete -= fireAction;

        int count = 0;
        foreach (GameObject muzzlePoint in targeting.actorUnit.muzzles)
        {
            if (count == 0)
                firePlasma(targeting.actorUnit, plasmaPrefab, true, targeting.targetedUnit, false);
            else
                firePlasma(targeting.actorUnit, plasmaPrefab, false, targeting.targetedUnit, false);
            count++;
        }
    }

    public override bool ConditionMet()
    {
        // The check fails outside targeting, so the card is not playable without an active target
        // selection.
        if (!targeting.isTargeting)
            return false;

        if (targeting.targetedUnit == null)
            return false;

        // With effectTimes 2, a target with one status fails and a target with two passes.
        return targeting.targetedUnit.statusEffects.Count >= effectTimes;
    }

    public override void cardAction()
    {
        targeting.actorUnit.MarkAsAttacking(targeting.targetedUnit);
        targeting.actorUnit.UnitTurningComplete += fireAction;
        targeting.actorUnit.lookAtTargetAnimation(targeting.targetedUnit.gameObject);
        base.cardAction();
    }

    public override void applyDamage(object sender, EventArgs e)
    {
        // The sender must be a Canon; the damage goes to that projectile's target.
        Canon canon = (Canon)sender;
        // The status count is read before the damage is dealt. Because the check is skipped once a
        // DisableTick exists, several muzzles still add only one disable stack: the first hit
        // creates the tick and later hits see it.
        if (canon.targetUnit.statusEffects.Count >= effectTimes && targeting.targetedUnit.gameObject.GetComponentInChildren<DisableTick>() == null)
        {
            DisableTick tick = (DisableTick)tickManager.addStatus(targeting.targetedUnit, "disabletick");
            tick.addStack(1);
        }

        canon.targetUnit.DefendHandler(targeting.actorUnit, getAttackDamage(), AttackType.PLASMA, false);
        attackType = AttackType.PLASMA;
    }

    public override void upgradeCard()
    {
        base.upgradeCard();
        // The upgrade lowers both the heat cost and the energy cost by one.
        heatCost--;
        energyCost--;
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
