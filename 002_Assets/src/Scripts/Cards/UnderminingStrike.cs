/*
 * A plasma attack that waits for the actor to turn toward its target before firing. cardAction
 * subscribes fireAction to UnitTurningComplete and starts the turn animation. fireAction then
 * charges heat and fires one plasma shot per muzzle. Each shot's hit arrives through applyDamage,
 * which damages the shot's target and adds lock-on stacks only while that target still has armor.
 */
using TbsFramework.Cells;
using TbsFramework.Players;
using TbsFramework.Units;
using UnityEngine;

public class UnderminingStrike : Card
{
    public GameObject plasmaPrefab;
    public override void Start()
    {
        base.Start();
    }

    public void fireAction(object sender, System.EventArgs e)
    {
        addHeatCost();
        targeting.actorUnit.MarkAsAttacking(targeting.targetedUnit);
        // fireAction unsubscribes itself so it runs once per play, even if the unit turns again
        // later.
        targeting.actorUnit.UnitTurningComplete -= fireAction;

        int index = 0;
        foreach (GameObject muzzle in targeting.actorUnit.muzzles)
        {
            // Only the first muzzle's shot is fired with the true flag. All others pass false.
            if (index == 0)
            {
                firePlasma(targeting.actorUnit, plasmaPrefab, true, targeting.targetedUnit);
            }
            else
            {
                firePlasma(targeting.actorUnit, plasmaPrefab, false, targeting.targetedUnit);
            }
            index++;
        }

    }
    public override void cardAction()
    {

        // The subscription is made before lookAtTargetAnimation, so a turn that completes at once
        // still triggers fireAction.
        targeting.actorUnit.MarkAsAttacking(targeting.targetedUnit);
        targeting.actorUnit.UnitTurningComplete += fireAction;
        targeting.actorUnit.lookAtTargetAnimation(targeting.targetedUnit.gameObject);
        base.cardAction();

    }
    public override void applyDamage(object sender, System.EventArgs e)
    {

        // The sender is expected to be the Canon projectile, and its targetUnit is the unit that
        // gets hit.
        Canon c = (Canon)sender;

        c.targetUnit.DefendHandler(targeting.actorUnit, getAttackDamage(), AttackType.PLASMA);
        attackType = AttackType.PLASMA;

        // If the hit leaves the target with no armor, no lock-on stacks are added.
        if (c.targetUnit.currentArmor <= 0)
            return;

        LockOnTick tick = targeting.targetedUnit.gameObject.GetComponentInChildren<LockOnTick>();
        if (tick == null)
        {
            // The lock-on status goes on targeting.targetedUnit and is reused if it already
            // exists, so stacks accumulate.
            tick = (LockOnTick)tickManager.addStatus(targeting.targetedUnit, "lockontick");

        }

        tick.addStack(statusStacks);

    }
    public override void upgradeCard()
    {
        base.upgradeCard();
        attackDamage = attackDamage + 2;
        // An upgrade adds 2 damage and sets initiativeCard.
        initiativeCard = true;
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
