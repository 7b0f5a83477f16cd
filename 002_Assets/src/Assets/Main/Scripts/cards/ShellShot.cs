/*
 * Cannon attack card that turns the actor toward the target and, once the turn completes, fires
 * one cannon shot per muzzle. Each shot damages the target carried by its own Canon sender.
 */
using System;
using TbsFramework.Grid;
using TbsFramework.Units;
using UnityEngine;
using static UnityEngine.GraphicsBuffer;

public class ShellShot : Card
{
    public GameObject canonPrefab;

    public override void Start()
    {
        base.Start();
    }

    public override void cardAction()
    {
        base.cardAction();
        // The handler is subscribed before the turn animation is started, so fireAction catches
        // its completion.
        targeting.actorUnit.UnitTurningComplete += fireAction;
        targeting.actorUnit.lookAtTargetAnimation(targeting.targetedUnit.gameObject);
    }

    public void fireAction(object sender, EventArgs e)
    {
        addHeatCost();
        targeting.actorUnit.MarkAsAttacking(targeting.targetedUnit);
        // Unsubscribing keeps later turns of the actor from firing this card again.
        targeting.actorUnit.UnitTurningComplete -= fireAction;

        int count = 0;
        foreach (GameObject muzzlePoint in targeting.actorUnit.muzzles)
        {
            if (count == 0)
                fireCanon(targeting.actorUnit, canonPrefab, true, targeting.targetedUnit, false, false);
            else
                fireCanon(targeting.actorUnit, canonPrefab, false, targeting.targetedUnit, false, false);

            count++;
        }
    }

    public override void applyDamage(object sender, EventArgs e)
    {
        // The sender is cast to Canon, so any other sender throws. Damage is computed once per
        // hit.
        Canon canon = (Canon)sender;
        int dmg = getAttackDamage();

        canon.targetUnit.DefendHandler(targeting.actorUnit, dmg, AttackType.CANON, false);
        attackType = AttackType.CANON;
    }

    public override void upgradeCard()
    {
        base.upgradeCard();
        // The upgrade adds 3 damage to every shot.
        attackDamage += 3;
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
        return CardFaction.COUNTER_HORROR;
    }
}
