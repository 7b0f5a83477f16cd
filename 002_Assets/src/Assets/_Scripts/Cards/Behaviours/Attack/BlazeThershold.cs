/*
 * Plasma attack that needs at least 3 heat and spends all of it. After the actor turns toward the
 * target, fireAction sets heat to 0 and fires one plasma projectile per muzzle. applyDamage deals
 * getAttackDamage() as plasma damage to the sender's target. The heat preview shows the whole
 * capacity being removed instead of a cost being added.
 */
using System;
using TbsFramework.Cells;
using TbsFramework.Units;
using UnityEngine;

public class BlazeThershold : Card
{
    public GameObject plasmaPrefab;

    public override void Start()
    {
        base.Start();
    }

    public override bool isCardConditionSatisfied(BaseUnit unit)
    {
        // A unit with a stasis field enabled never qualifies; otherwise heat 2 fails and heat 3
        // passes.
        if (unit.statisFieldEnabled) return false;
        return unit.currentHeat >= 3;
    }

    public override void cardAction()
    {
        base.cardAction();
        this.targeting.actorUnit.MarkAsAttacking(this.targeting.targetedUnit);
        targeting.actorUnit.UnitTurningComplete += fireAction;
        targeting.actorUnit.lookAtTargetAnimation(targeting.targetedUnit.gameObject);
    }

    public void fireAction(object sender, EventArgs e)
    {
           
        // Heat is reset to 0 here instead of calling addHeatCost, so playing the card clears the
        // unit's heat.
        targeting.actorUnit.setHeat(0);
        targeting.actorUnit.MarkAsAttacking(this.targeting.targetedUnit);
        // Removing the handler stops the volley from repeating on the actor's next turn.
        targeting.actorUnit.UnitTurningComplete -= fireAction;

        int i = 0;
        foreach (GameObject muzzle in targeting.actorUnit.muzzles)
        {
            if (i == 0)
            {
                firePlasma(targeting.actorUnit, plasmaPrefab, true, targeting.targetedUnit);
            }
            else
            {
                firePlasma(targeting.actorUnit, plasmaPrefab, false, targeting.targetedUnit);
            }

            i++;
        }
    }

    public override void setHetCostProjected(BaseUnit selectedShip)
    {
        // The projected change is minus the full capacity: capacity 10 passes -10, matching the
        // reset to 0.
        selectedShip.heatProgressBar.updateBar(selectedShip.currentHeat, selectedShip.getHeatCapacity(), -selectedShip.getHeatCapacity());
    }

    public override bool ConditionMet()
    {
        // This check reads the currently selected ship, not targeting.actorUnit.
        if (gm.shipSelectionManager.currentShip == null) return false;
        return gm.shipSelectionManager.currentShip.currentHeat >= 3;
    }
    
    /// <summary>
    /// The sender is cast to Canon, so any other sender type throws InvalidCastException.
    /// </summary>
    public override void applyDamage(object sender, System.EventArgs e)
    {
        ((Canon)sender).targetUnit.DefendHandler(this.targeting.actorUnit, getAttackDamage(), AttackType.PLASMA);
        this.attackType = AttackType.PLASMA;
    }
    
    public override void upgradeCard()
    {
        base.upgradeCard();
        // When upgraded, the card's energy cost becomes exactly 1.
        this.energyCost = 1;
    }

    public override CardType getCardType()
    {
        return Card.CardType.ATTACK;
    }

    public override Card.CardRarity getCardRarity()
    {
        return Card.CardRarity.RARE;
    }

    public override Card.CardFaction GetCardFaction()
    {
        return CardFaction.INDUSTRIALS;
    }
}
