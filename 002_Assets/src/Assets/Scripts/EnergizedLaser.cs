/*
 * Laser attack that waits until the actor has turned to its target. It then adds heat cost, deals
 * damage, gives the actor charge stacks and fires the laser visual.
 */
using System;
using TbsFramework.Cells;
using TbsFramework.Grid.GridEvents;
using TbsFramework.Units;
using TMPro;
using UnityEngine;

public class EnergizedLaser : Card
{

    public GameObject laserPrefab;
    // Start is called before the first frame update
    public override void Start()
    {
        base.Start();
    }


    


    public void fireAction(System.Object sender, EventArgs e)
    {
        addHeatCost();
        targeting.targetedUnit.DefendHandler(targeting.actorUnit, getAttackDamage(), AttackType.LASER);
        // attackType is set here, after the damage call, rather than in Start.
        attackType = AttackType.LASER;

        // Charge goes on the actor, not the target. An existing charge status is reused, so stacks
        // build up.
        ChargeTick chargeTick = targeting.actorUnit.gameObject.GetComponentInChildren<ChargeTick>();
        if (chargeTick == null)
        {
            chargeTick = (ChargeTick)tickManager.addStatus(targeting.actorUnit, "chargetick");
        }

        chargeTick.addStack(statusStacks);

        targeting.actorUnit.MarkAsAttacking(targeting.targetedUnit);
        // Unsubscribing stops later turns from firing this card again.
        targeting.actorUnit.UnitTurningComplete -= fireAction;
        fireLaser(targeting.actorUnit, laserPrefab, targeting.targetedUnit);
    }

    public override void cardAction()
    {
        
        // The handler is subscribed before the turn starts, so the completion event reaches
        // fireAction.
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
        return CardFaction.STELLARIUM_UNION;
    }
}
