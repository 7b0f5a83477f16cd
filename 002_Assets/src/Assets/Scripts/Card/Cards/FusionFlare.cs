/*
 * Plasma attack that spends all of the actor's remaining heat capacity and multiplies damage by
 * it. cardAction records the free heat in heatPoints and subscribes fireAction to turn completion.
 * fireAction then runs base.cardAction, adds those heat points and fires one plasma shot per
 * muzzle. applyDamage, given the Canon as sender, deals attackDamage times heatPoints through
 * getAttackDamage, floored at zero.
 */
using UnityEngine;
using TbsFramework.Units;
using System;

public class FusionFlare : Card {
    private int heatPoints = 0;
    public GameObject plasmaPrefab;

	public override void Start()
	{
		base.Start();
	}

    /// <summary>
    /// The card is playable whenever the unit is not in a stasis field and can afford at least 1
    /// heat, regardless of heatCost.
    /// </summary>
    public override bool canAffordHeat(BaseUnit unit) {
        if (unit.statisFieldEnabled)
        {
            return false;
        }

        if (!unit.canAffordHeat(1)) {
            return false;
        }
        
        return true;
    }

    public override void cardAction() {
        // For example, capacity 10 with current heat 4 stores 6, which fireAction adds as heat and
        // applyDamage uses as the multiplier.
        heatPoints = targeting.actorUnit.getHeatCapacity()-targeting.actorUnit.currentHeat;
        targeting.actorUnit.MarkAsAttacking(targeting.targetedUnit);
        targeting.actorUnit.UnitTurningComplete += fireAction;
        targeting.actorUnit.lookAtTargetAnimation(targeting.targetedUnit.gameObject);
    }

    /// <summary>
    /// The projection shows the bar at current heat only, with no projected cost added.
    /// </summary>
    public override void setHetCostProjected(BaseUnit selectedShip) {
        selectedShip.heatProgressBar.updateBar(selectedShip.currentHeat, selectedShip.getHeatCapacity(), selectedShip.getAvailableHeatCapacity());
    }

    public void fireAction(object sender, System.EventArgs e) {
        base.cardAction();
        targeting.actorUnit.addHeat(heatPoints);
        targeting.actorUnit.MarkAsAttacking(targeting.targetedUnit);
        targeting.actorUnit.UnitTurningComplete -= fireAction;

        int count = 0;
        foreach (GameObject muzzle in targeting.actorUnit.muzzles)
        {
            // Only the first muzzle's shot passes true to firePlasma; the rest pass false.
            if (count == 0) {
                this.firePlasma(targeting.actorUnit, plasmaPrefab, true, targeting.targetedUnit);
            } else {
                this.firePlasma(targeting.actorUnit, plasmaPrefab, false, targeting.targetedUnit);
            }
            
            count+=1;
        }     
    }

    public override int GetAttackDamageDryRun(Unit actorUnit, Unit targetUnit) {
        int heatPoints = targeting.actorUnit.getHeatCapacity()-targeting.actorUnit.currentHeat;
        return Mathf.Max(this.getAttackDamage(this.attackDamage*heatPoints), 0);
    }

    public override void applyDamage(object sender, System.EventArgs e) {         
        ((Canon)sender).targetUnit.DefendHandler(targeting.actorUnit, Mathf.Max(this.getAttackDamage(this.attackDamage*heatPoints), 0), AttackType.PLASMA);
	    attackType = AttackType.PLASMA;
    }

    public override void upgradeCard() {         
		    base.upgradeCard();
            attackDamage+=1;
	}

	public override CardType getCardType() {         return CardType.ATTACK;     }

	public override CardRarity getCardRarity() {         return CardRarity.RARE;     }

	public override CardFaction GetCardFaction() {         return CardFaction.INDUSTRIALS;     }
}
