/*
 * Ritual that goes through every player ship unit, sets each of its DEBUFF status effects to zero
 * stacks, and then restores 4 shield to that unit. Null units and null effects are skipped.
 */
using System;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using TbsFramework.Cells;
using TbsFramework.Units;

public class Cleansing : RitualCard
{
    public override void Start()
    {
        base.Start();
    }
    public override void cardAction()
    {
        base.cardAction();
    }
    public override void cardRitualAction()
    {
        // The list is fetched here and again for the loop. An empty result returns early, so no
        // unit is touched.
        if (gm.cellGridManager.GetPlayerShipUnitsWithPayload().Count == 0)
        {
            return;
        }
        
        foreach(BaseUnit unit in gm.cellGridManager.GetPlayerShipUnitsWithPayload())
        {
            if (unit == null)
            {
                continue;
            }
            // Iterates a copy, so changes setStack makes to statusEffects do not disturb this
            // loop.
            BaseStatusEffect[] _effects = unit.statusEffects.ToArray();
            foreach (BaseStatusEffect effect in _effects)
            {
                if (effect == null)
                {
                    continue;
                }
                if (effect.statusType == BaseStatusEffect.StatusType.DEBUFF)
                {
                    effect.setStack(0);
                }
            }
            // Each non-null ship gets the 4 shield, whether or not it had any debuffs.
            unit.replenishShield(4);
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
        return Card.CardType.ATTACK;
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
