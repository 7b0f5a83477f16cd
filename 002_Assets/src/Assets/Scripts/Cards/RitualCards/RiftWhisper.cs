/*
 * Remembers the targeted unit when the card is played. When the ritual fires, it adds statusStacks
 * AbyssTick stacks to that unit, creating the tick if needed. It then sets whether the tick fires
 * at start of turn, based on the unit's PlayerNumber.
 */
using System;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using TbsFramework.Cells;
using TbsFramework.Units;

public class RiftWhisper : RitualCard
{
    private Unit intendedTarget;

    public override void Start()
    {
        base.Start();
    }

    public override void cardAction()
    {
        base.cardAction();
        // Kept in a field because cardRitualAction runs later, from RitualCard's timed animation
        // sequence.
        intendedTarget = targeting.targetedUnit;
    }
    public override void cardRitualAction()
    {
        // With no stored target the ritual does nothing.
        if (intendedTarget == null)
        {
            return;
        }
        AbyssTick tick = intendedTarget.gameObject.GetComponentInChildren<AbyssTick>();
        if (tick == null)
        {
            tick = (AbyssTick)tickManager.addStatus(intendedTarget, "abysstick");
        }
        tick.addStack(statusStacks);
        // PlayerNumber 1 ticks at end rather than start of turn; any other player number ticks at
        // start.
        if (intendedTarget.PlayerNumber == 1)
        {
            tick.tickAtStartOfTurn = false;
        }
        else
        {
            tick.tickAtStartOfTurn = true;
        }
    }

    public override void applyDamage(System.Object sender, EventArgs e)
    {
    }
    public override void upgradeCard()
    {
        base.upgradeCard();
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
        return Card.CardFaction.RITUAL;
    }
    
}
