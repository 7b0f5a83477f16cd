/*
 * Plasma attack card that adds its heat and turns the actor toward the target up front. After the
 * turn it fires one plasma shot per muzzle. Each hit calls DefendHandler through the overload that
 * takes this card as well. The card also overrides postShieldDamage to return 0 and
 * postArmorDamage to return remainingDamage unchanged.
 */
using System;
using TbsFramework.Grid;
using TbsFramework.Units;
using UnityEngine;
using static UnityEngine.GraphicsBuffer;

public class ShieldZap : Card, DamageInterface
{
    public GameObject plasmaPrefab;

    public override int postShieldDamage(Unit unit, int shieldDamage, int originalDamage, int remainingDamage)
    {
        // Every input returns 0, whatever shield damage was dealt.
        return 0;
    }

    public override int postArmorDamage(Unit unit, int armorDamage, int originalDamage, int remainingDamage)
    {
        // The remaining damage passes through without change.
        return remainingDamage;
    }

    public void fireAction(object sender, EventArgs e)
    {
        // No heat is added here, because cardAction already added it before the turn.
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

    public override void applyDamage(object sender, EventArgs e)
    {
        Canon canon = (Canon)sender;
        // Unlike most cards, this call passes the card itself along with AttackType.PLASMA.
        canon.targetUnit.DefendHandler(targeting.actorUnit, getAttackDamage(), this, AttackType.PLASMA);
    }

    public override void cardAction()
    {
        base.cardAction();
        addHeatCost();
        targeting.actorUnit.MarkAsAttacking(targeting.targetedUnit);
        targeting.actorUnit.UnitTurningComplete += fireAction;
        targeting.actorUnit.lookAtTargetAnimation(targeting.targetedUnit.gameObject);
    }

    public override void upgradeCard()
    {
        base.upgradeCard();
        // The upgrade sets the heat cost to zero instead of lowering it by one.
        heatCost = 0;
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
        return CardFaction.INDUSTRIALS;
    }
}
