/*
 * Laser attack that waits until the actor has turned to its target. It then adds the heat cost,
 * slows the target with stacks, deals damage and fires the laser visual.
 */
using System;
using TbsFramework.Cells;
using TbsFramework.Units;
using UnityEngine;

public class DisruptorLaser : Card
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
        // Heat cost is added when the shot fires, not when the card is played.
        addHeatCost();
        
        // The target's existing slow status is reused when present, so stacks build up on a single
        // component.
        SlowTick slowTick = targeting.targetedUnit.gameObject.GetComponentInChildren<SlowTick>();
        if (slowTick == null)
        {
            slowTick = (SlowTick)tickManager.addStatus(targeting.targetedUnit, "slowtick");
        }

        slowTick.addStack(statusStacks);

        targeting.targetedUnit.DefendHandler(targeting.actorUnit, getAttackDamage(), this, AttackType.LASER);
        targeting.actorUnit.MarkAsAttacking(targeting.targetedUnit);

        // Removing the handler stops later turns from firing this card again.
        targeting.actorUnit.UnitTurningComplete -= fireAction;
        fireLaser(targeting.actorUnit, laserPrefab, targeting.targetedUnit);
    }

    public override void cardAction()
    {
        
        // The handler is subscribed before the turn animation starts, so fireAction receives the
        // completion event.
        targeting.actorUnit.UnitTurningComplete += fireAction;
        targeting.actorUnit.lookAtTargetAnimation(targeting.targetedUnit.gameObject);
        base.cardAction();

        
    }

    public override void applyDamage(System.Object sender, EventArgs e)
    {
        

    }

    public override void upgradeCard()
    {
        base.upgradeCard();
        attackDamage += 2;
        statusStacks++;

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
        return CardFaction.EXPEDITIONARIES;
    }
}
