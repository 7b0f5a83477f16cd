/*
 * Restores shield to the targeted unit, doubled when the acting unit carries a lock-on status.
 * ConditionMet checks for the same status on the currently selected ship. The dry run applies the
 * same doubling, so the preview matches the amount played.
 */
using System;
using TbsFramework.Cells;
using TbsFramework.Units;
using UnityEngine;

public class TargetedSurge : Card
{
    public override void Start()
    {
        base.Start();
    }




    public override void cardAction()
    {
        base.cardAction();

        // For example, a shield gain of 6 becomes 12 with lock-on and stays 6 without it.
        int keywordMod = 1;
        LockOnTick lockedOnTick = targeting.actorUnit.gameObject.GetComponentInChildren<LockOnTick>();
        if (lockedOnTick != null)
        {
            keywordMod = 2;
        }
        targeting.targetedUnit.replenishShield(getShieldGain() * keywordMod);
        addHeatCost();
    }

    public override int GetShieldDryRun(Unit actorUnit)
    {
        // The base dry run gives the unmodified shield, which is then doubled by the same rule.
        var rawShield = base.GetShieldDryRun(actorUnit);
        int keywordMod = 1;
        LockOnTick lockedOnTick = targeting.actorUnit.gameObject.GetComponentInChildren<LockOnTick>();
        if (lockedOnTick != null)
        {
            keywordMod = 2;
        }
        return rawShield * keywordMod;
    }

    public override bool ConditionMet()
    {
        // With no ship selected, the condition is false.
        if (gm.shipSelectionManager.currentShip == null)
        {
            return false;
        }

        return gm.shipSelectionManager.currentShip.gameObject.GetComponentInChildren<LockOnTick>() != null;

    }

    public override void applyDamage(System.Object sender, EventArgs e)
    {
    }

    public override void upgradeCard()
    {
        base.upgradeCard();
        // Upgrading adds 3 shield before the doubling, so with lock-on it adds 6.
        shieldValue += 3;
    }

    public override Card.CardType getCardType()
    {
        return Card.CardType.DEFENSE;
    }

    public override Card.CardRarity getCardRarity()
    {
        return Card.CardRarity.COMMON;
    }

    public override Card.CardFaction GetCardFaction()
    {
        return Card.CardFaction.VANGUARD;
    }
}
