/*
 * Plasma attack card that fires one projectile per muzzle and adds radioactive stacks on each hit.
 * cardAction pays heat, marks the attack, and subscribes fireAction to UnitTurningComplete before
 * turning the actor. fireAction removes itself and fires. applyDamage runs for each projectile,
 * with the Canon as sender.
 */
using System;
using UnityEngine;

public class PlasmaShot : Card
{
    public GameObject plasmaPrefab;

    public override void Start()
    {
        base.Start();
    }

    public void fireAction(System.Object sender, System.EventArgs e)
    {

        targeting.actorUnit.MarkAsAttacking(targeting.targetedUnit);
        // Unsubscribing stops later turns of the same unit from firing again.
        targeting.actorUnit.UnitTurningComplete -= fireAction;

        int i = 0;
        foreach (var item in targeting.actorUnit.muzzles)
        {

            if(i == 0)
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

        canon.targetUnit.DefendHandler(targeting.actorUnit, getAttackDamage(), AttackType.PLASMA);
        attackType = AttackType.PLASMA;

        // Stacks go to the card's targeted unit on every hit, so two muzzles with statusStacks 2
        // add 4 stacks in total.
        RadioactiveTick radioactivetick = targeting.targetedUnit.gameObject.GetComponentInChildren<RadioactiveTick>();
        if (radioactivetick == null)
        {
            // The tick is created only when missing; otherwise the existing one is stacked.
            radioactivetick = (RadioactiveTick)tickManager.addStatus(targeting.targetedUnit.gameObject.GetComponent<TbsFramework.Units.Unit>(), "radioactivetick");
        }
        radioactivetick.addStack(statusStacks);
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

        // The upgrade adds one radioactive stack per hit.
        statusStacks += 1;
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
        return CardFaction.DOMINION;
    }
}
