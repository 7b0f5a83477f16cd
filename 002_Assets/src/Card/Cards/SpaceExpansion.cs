/*
 * Puts kinetic stress stacks on enemy units that threaten the card's actor: those whose aggro list
 * includes the acting unit, or whose selected AI ability covers the whole board. A unit that
 * already carries a stress tick gets more stacks on it instead of a second tick.
 */
using System;
using TbsFramework.Cells;
using TbsFramework.Units;
using UnityEngine;

public class SpaceExpansion : Card
{
    public override void Start()
    {
        base.Start();
    }

    public override void cardAction()
    {
        base.cardAction();
        addHeatCost();
        SoundEffectManager.instance.genericDebuff();
        // Loops over a snapshot of the enemy list.
        foreach (Unit unit in cellGrid.GetPlayerEnemyUnits().ToArray())
        {
            // Units without a selected AI ability are skipped, so only enemies with a planned
            // attack are affected.
            if( unit != null &&
                unit.gameObject != null &&
                unit._attackAIAction != null && 
                unit._attackAIAction.selectedAbility != null)
            {
                if (unit.gameObject.GetComponent<Aggro>().getAggroedUnit().Contains(targeting.actorUnit) || unit._attackAIAction.selectedAbility.boardAOE)
                {
                    KineticStressTick kst = unit.gameObject.GetComponentInChildren<KineticStressTick>();
                    if(kst == null)
                    {
                        // The tick is created only when the unit has none, so each affected unit
                        // keeps a single stress tick that the stacks go onto.
                        kst = (KineticStressTick)tickManager.addStatus(unit, "kineticstresstick");
                    }
                    kst.addStack(statusStacks);
                }
            }
        }
    }

    public override void applyDamage(System.Object sender, EventArgs e)
    {
    }

    public override void upgradeCard()
    {
        base.upgradeCard();
        // Upgrading adds one stack for each affected enemy.
        this.statusStacks++;
    }

    public override Card.CardType getCardType()
    {
        return Card.CardType.TECH;
    }

    public override Card.CardRarity getCardRarity()
    {
        return Card.CardRarity.RARE;
    }


    public override Card.CardFaction GetCardFaction()
    {
        return Card.CardFaction.VANGUARD;
    }
}
