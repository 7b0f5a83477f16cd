/*
 * Adds 1 through damageModifier to attack cards its unit plays while the unit has no shield. One
 * stack is spent each time the unit fires, and turn ends leave the stack unchanged.
 */
using System;

using TbsFramework.Cards;
using TbsFramework.Units;
using UnityEngine;

public class DoubleDamageTick : BaseStatusEffect, CardMultiplierInterface
{
    public override void Start()
    {
        base.Start();
        unit.UnitFired += unitAttacked;
    }

    public void unitAttacked(object sender, EventArgs e)
    {
        // The final stack schedules removal through the base tick a frame later.
        tick();
    }

    public override void effectEnded()
    {
        base.effectEnded();
        // Stops reacting to the unit firing once the effect is over.
        unit.UnitFired -= unitAttacked;
        cellGridManager.TurnEnded -= turnEnded;
    }
    
    public override void turnEnded(object sender, EventArgs e)
    {
        // do nothing
    }

    public int damageModifier(int damage, Unit actorUnit, Unit targetUnit, Card card)
    {
        if (actorUnit == unit)
        {
            if (card.getCardType() == TbsFramework.Cards.CardType.ATTACK)
            {
                if (actorUnit.currentShield == 0)
                {
                    return 1;
                }
            }
            
        }
        // do nothing
        return 0;
    }
    
}
