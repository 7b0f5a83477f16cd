/*
 * Tech card that consumes every radioactive stack on the targeted unit and turns them into damage
 * around it. The stack count read in cardAction multiplies the card's attack damage. Effects are
 * spawned on the ring of cells next to the target, and each attackable unit within one cell is
 * hit, the target included. GetAttackDamageDryRun repeats the stack lookup to project the same
 * damage onto every unit in the highlighted cells.
 */
using TbsFramework.Cells;
using TbsFramework.Units;
using System.Collections.Generic;
using UnityEngine;

public class ExpelRadioactivity : Card {
    public GameObject secondaryExplosionEffect;
	public override void Start() {
		base.Start();
        CustomProjectionEnabled = true;
	}


	public override void cardAction() {
        base.cardAction();
        this.addHeatCost();
        int stack = 0;

        RadioactiveTick radioactiveTick = targeting.targetedUnit.gameObject.GetComponentInChildren<RadioactiveTick>();
        if (radioactiveTick != null) {
            stack = radioactiveTick.getStack();
        }

        // With no tick or zero stacks, nothing follows the heat cost: no explosion, no damage and
        // no fired-this-turn mark.
        if (stack != 0) {
            radioactiveTick.removeStack(stack);
            foreach (Cell item in cellGrid.Cells) {
                // Distance at most 1, with the centre excluded, selects only the adjacent ring, so
                // effects appear around the target but not on it.
                if (targeting.targetedUnit.Cell.GetDistance(item) <= 1 && targeting.targetedUnit.Cell != item) {
                    Instantiate(secondaryExplosionEffect, new Vector3(item.gameObject.transform.position.x, item.gameObject.transform.position.y, item.gameObject.transform.position.z), Quaternion.identity);
                }
            }

            // ToArray copies the unit list before any damage is dealt. The target's own cell is
            // not excluded here; for example, 3 stacks with attackDamage 2 pass 6 into
            // getAttackDamage for the target and for each neighbour.
            foreach (Unit item in cellGrid.GetAllAttackableUnitsWithPayload().ToArray()) {
                if (targeting.targetedUnit.Cell.GetDistance(item.Cell) <= 1) {
                    item.DefendHandler( null, this.getAttackDamage(this.attackDamage * stack), AttackType.OTHER, false);
                }
            }

            targeting.actorUnit.unitFiredThisTurn(targeting.targetedUnit, AttackType.OTHER, false, this);
        } 
    }

    public override List<ProjectionStats> GetAttackDamageDryRun(Unit actorUnit, Unit targetUnit, List<Cell> highlightCells) {
        int stack = 0;
        RadioactiveTick radioactiveTick = targetUnit.gameObject.GetComponentInChildren<RadioactiveTick>();
        if (radioactiveTick != null) {
            stack = radioactiveTick.getStack();
        }

        // The stack count is the multiplier, so zero stacks projects getAttackDamage(0) rather
        // than skipping units.
        int damage = this.getAttackDamage(this.attackDamage * stack);
        List<ProjectionStats> toReturn = new List<ProjectionStats>();
        foreach (var cell in highlightCells) {
            foreach (var u in cell.GetCurrentUnits()) {
                toReturn.Add(new ProjectionStats(damage, (BaseUnit)u, 0, false));
            }
        }

        return toReturn;
    }

	public override void upgradeCard() {
	    base.upgradeCard();
        attackDamage+=1;
	}

	public override CardType getCardType() {         return CardType.TECH;     }

	public override CardRarity getCardRarity() {         return CardRarity.COMMON;     }

	public override CardFaction GetCardFaction() {         return CardFaction.DOMINION;     }
}
