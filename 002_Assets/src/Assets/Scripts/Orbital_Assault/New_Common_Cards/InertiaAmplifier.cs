/*
 * Tech card that buffs the acting unit itself with KineticStressTick stacks; the upgrade adds one
 * stack.
 */
using System;
using Mirror;
using TbsFramework.Cells;
using TbsFramework.Grid;
using TbsFramework.Players;
using TbsFramework.UI;
using TbsFramework.UI.Tooltips;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;
public class InertiaAmplifier : Card
{
    public override void Start()
    {
        base.Start();

        if (gm != null)
        {
        }
    }

    
    public override void cardAction()
    {
        base.cardAction();
        SoundEffectManager.instance.genericBuff();
        addHeatCost();
        // The status goes on the actor, not the target. An existing KineticStressTick is reused,
        // otherwise tickManager creates one, and statusStacks are then added.
        var existingStatus = targeting.actorUnit.gameObject.GetComponentInChildren<KineticStressTick>();
        if (existingStatus == null)
        {
            KineticStressTick q = (KineticStressTick)tickManager.addStatus(targeting.actorUnit, "kineticstresstick");
            existingStatus = q;
        }
        existingStatus.addStack(statusStacks);
    }

   
    public override void applyDamage(object sender, EventArgs e)
    {
    }
    
    public override void upgradeCard()
    {
        base.upgradeCard();
        statusStacks += 1;
    }
    
    public override CardType getCardType()
    {
        return CardType.TECH;
    }

    public override CardRarity getCardRarity()
    {
        return CardRarity.COMMON;
    }

    public override CardFaction GetCardFaction()
    {
        return CardFaction.VANGUARD;
    }
}
