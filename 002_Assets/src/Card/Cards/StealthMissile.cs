/*
 * Adds statusStacks stacks of a stealth missile status to the targeted unit. The status is created
 * on the unit only if it does not carry one already.
 */
using System;
using TbsFramework.Cells;
using TbsFramework.Cells.Pathfinding;
using TbsFramework.Units;
using UnityEngine;
using TbsFramework.Units.Abilities;

public class StealthMissile : Card
{
    public override void Start()
    {
        base.Start();

    }


    public override void cardAction()
    {
        base.cardAction();
        addHeatCost();
        SoundEffectManager.instance.genericBuff();
        // Searching the unit's children finds a tick already on it, so a repeat play adds to that
        // tick instead of creating a second one.
        StealthMissileTick smt = targeting.targetedUnit.gameObject.GetComponentInChildren<StealthMissileTick>();
        if(smt == null)
        {
            smt = (StealthMissileTick)tickManager.addStatus(targeting.targetedUnit, "stealthmissiletick");
        }
        smt.addStack(statusStacks);
    }

    public override void applyDamage(System.Object sender, EventArgs e)
    {
    }

    public override void upgradeCard()
    {
        base.upgradeCard();
        // Each upgrade adds one stack per play.
        statusStacks++;
    }

    public override Card.CardType getCardType()
    {
        return Card.CardType.TECH;
    }

    public override Card.CardRarity getCardRarity()
    {
        return Card.CardRarity.COMMON;
    }

    public override Card.CardFaction GetCardFaction()
    {
        return Card.CardFaction.STELLARIUM_UNION;
    }
}
