/*
 * Plasma attack card that fires one shot per muzzle once the acting unit has turned toward its
 * target; each hit deals damage and adds Lock-on and Slow stacks. cardAction marks the attack and
 * hooks fireAction to UnitTurningComplete. fireAction charges heat, unhooks itself and launches
 * the shots, and applyDamage then runs with a shot as its sender. The upgrade adds one status
 * stack.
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
public class HinderingAttack : Card
{
    public GameObject plasmaPrefab;
    public override void Start()
    {
        base.Start();

        if (gm != null)
        {
        }
    }

    public void fireAction(object sender, EventArgs e)
    {
        addHeatCost();
        targeting.actorUnit.MarkAsAttacking(targeting.targetedUnit);
        targeting.actorUnit.UnitTurningComplete -= fireAction;

        int ctr = 0;
        foreach (var turretPos in targeting.actorUnit.muzzles)
        {
            // Only the first muzzle passes true as the third argument; every later one passes
            // false, and a unit with no muzzles fires nothing.
            if (ctr == 0)
            {
                firePlasma(
                    targeting.actorUnit, 
                    plasmaPrefab, 
                    true,
                    targeting.targetedUnit,
                    false);    
            }
            else
            {
                firePlasma(
                    targeting.actorUnit, 
                    plasmaPrefab, 
                    false,
                    targeting.targetedUnit,
                    false);
            }

            ctr++;
        }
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
        // The sender must be a Canon. Damage goes to that shot's targetUnit, while the statuses
        // below go to targeting.targetedUnit.
        var plasma = (Canon)sender;
        plasma.targetUnit.DefendHandler(targeting.actorUnit, getAttackDamage(), AttackType.PLASMA, false);
        attackType = AttackType.PLASMA;

        // A unit whose armor is 0 or less after the hit gets no statuses.
        if (plasma.targetUnit.currentArmor <= 0)
        {
            return;
        }

        // An existing LockOnTick is reused, otherwise tickManager creates one; either way
        // statusStacks are added, and SlowTick follows the same pattern.
        var existingLockOn = targeting.targetedUnit.gameObject.GetComponentInChildren<LockOnTick>();
        if (existingLockOn == null)
        {
            LockOnTick q = (LockOnTick)tickManager.addStatus(targeting.targetedUnit, "lockontick");
            existingLockOn = q;
        }
        existingLockOn.addStack(statusStacks);
        var existingSlow = targeting.targetedUnit.gameObject.GetComponentInChildren<SlowTick>();
        if (existingSlow == null)
        {
            SlowTick q = (SlowTick)tickManager.addStatus(targeting.targetedUnit, "slowtick");
            existingSlow = q;
        }

        existingSlow.addStack(statusStacks);
    }

    public override void upgradeCard()
    {
        base.upgradeCard();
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
