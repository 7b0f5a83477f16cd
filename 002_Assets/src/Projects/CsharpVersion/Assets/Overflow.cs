/*
 * Plasma attack card that rewards playing at full heat. If the actor's heat has reached its heat
 * capacity when the card is played, every projectile from that play deals double damage.
 * cardAction records this in doubleDmg, pays heat, removes effectTimes heat, then waits for
 * UnitTurningComplete to run fireAction, which fires one projectile per muzzle. applyDamage reads
 * doubleDmg on each hit, while ConditionMet and the dry run repeat the heat test on live values.
 */
using System;
using UnityEngine;

public class Overflow : Card
{
    public GameObject plasmaPrefab;

    /// <summary>
    /// The flag is captured at play time because cardAction changes heat right afterwards, before
    /// any projectile lands.
    /// </summary>
    bool doubleDmg;

    public override void Start()
    {
        base.Start();

        if (!(gm == null))
        {
        }
    }

    public override void cardAction()
    {
        base.cardAction();

        doubleDmg = false;
        // With a capacity of 10, a heat of 10 or more doubles the damage and a heat of 9 does not.
        if (targeting.actorUnit.getHeatCapacity() <= targeting.actorUnit.currentHeat)
        {
            doubleDmg = true;
        }

        // The test must come before addHeatCost and removeHeat, which change the value it reads.
        addHeatCost();

        targeting.actorUnit.removeHeat(effectTimes);
        targeting.actorUnit.MarkAsAttacking(targeting.targetedUnit);
        targeting.actorUnit.UnitTurningComplete += fireAction;
        targeting.actorUnit.lookAtTargetAnimation(targeting.targetedUnit.gameObject);
    }

    public override int GetAttackDamageDryRun(TbsFramework.Units.Unit actorUnit, TbsFramework.Units.Unit targetUnit)
    {
        int bonus = 1;
        // The preview reads the live heat, so it can differ from the value doubleDmg captured.
        if (targeting.actorUnit.getHeatCapacity() <= targeting.actorUnit.currentHeat)
        {
            bonus = 2;
        }

        return getAttackDamage(attackDamage * bonus);
    }

    public override bool ConditionMet()
    {
        // With no current ship, the condition is false.
        if (gm.shipSelectionManager.currentShip == null) return false;
        BaseShip ship = gm.shipSelectionManager.currentShip;

        return ship.getHeatCapacity() <= ship.currentHeat;
    }

    public void fireAction(System.Object sender, System.EventArgs e)
    {
        targeting.actorUnit.MarkAsAttacking(targeting.targetedUnit);
        targeting.actorUnit.UnitTurningComplete -= fireAction;

        // Only the first muzzle's shot passes true as firePlasma's third argument.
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

    public override void applyDamage(System.Object sender, System.EventArgs e)
    {
        Canon canon = (Canon)sender;

        int dmgMult = 1;
        if (doubleDmg)
        {
            dmgMult = 2;
        }

        // The result is clamped at zero; attackDamage 5 at full heat passes 10 to getAttackDamage.
        int damage = Mathf.Max(getAttackDamage(attackDamage * dmgMult), 0);
        canon.targetUnit.DefendHandler(targeting.actorUnit, damage, AttackType.PLASMA);
        attackType = AttackType.PLASMA;
    }

    public override void upgradeCard()
    {
        base.upgradeCard();
        // The upgrade adds two to base damage.
        attackDamage += 2;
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
        return CardFaction.INDUSTRIALS;
    }
}
