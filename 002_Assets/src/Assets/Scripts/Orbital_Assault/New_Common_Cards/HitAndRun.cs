/*
 * Laser attack card that waits for the acting unit to turn toward its target, then adds Slow
 * stacks to the target and deals laser damage directly, so applyDamage stays empty. cardAction
 * hooks fireAction to UnitTurningComplete, and fireAction removes the hook so each play fires
 * once. The upgrade sets initiativeCard and adds 2 damage.
 */
using System;
using Mirror;
using TbsFramework.Cells;
using TbsFramework.Grid;
using TbsFramework.Players;
using TbsFramework.UI;
using TbsFramework.UI.Tooltips;
using TbsFramework.Units;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;
public class HitAndRun : Card
{
    public GameObject laserPrefab;
    public override void Start()
    {
        base.Start();

        if (gm != null)
        {
        }

        attackType = AttackType.LASER;
    }

    public void fireAction(object sender, EventArgs e)
    {
        addHeatCost();
        // The target's SlowTick is reused if it has one, otherwise one is created, and
        // statusStacks are added before the damage is dealt.
        var existingStatus = targeting.targetedUnit.gameObject.GetComponentInChildren<SlowTick>();
        if (existingStatus == null)
        {
            SlowTick q = (SlowTick)tickManager.addStatus(targeting.targetedUnit, "slowtick");
            existingStatus = q;
        }
        existingStatus.addStack(statusStacks);
        
        // This DefendHandler overload also receives the card itself along with the attack type.
        targeting.targetedUnit.DefendHandler(targeting.actorUnit, getAttackDamage(), this, AttackType.LASER);
        targeting.actorUnit.MarkAsAttacking(targeting.targetedUnit);
        targeting.actorUnit.UnitTurningComplete -= fireAction;
        fireLaser(
            targeting.actorUnit, 
            laserPrefab, 
            targeting.targetedUnit,
            false);
    }
    
    public override void cardAction()
    {
            targeting.actorUnit.UnitTurningComplete += fireAction;
            targeting.actorUnit.lookAtTargetAnimation(targeting.targetedUnit.gameObject);
        base.cardAction();
    }

    public override void applyDamage(object sender, EventArgs e)
    {
    }

    public override void upgradeCard()
    {
        base.upgradeCard();
        initiativeCard = true;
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
        return CardFaction.EXPEDITIONARIES;
    }
}
