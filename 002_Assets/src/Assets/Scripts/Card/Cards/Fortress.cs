/*
 * Defense card that replenishes shield on each of the current player's units and adds this card's
 * heat cost to each of them. GetBoardDryRun projects the shield gain per unit, with zero damage.
 */
using UnityEngine;
using System.Collections.Generic;
using TbsFramework.Units;

public class Fortress : Card
{
    public override void Start(){         
            base.Start();
    }


    public override void cardAction() {
        base.cardAction();
        foreach (BaseUnit item in gm.cellGridManager.GetCurrentPlayerUnitsWithPayload())
        {
            // targeting.targetedUnit is reassigned for each unit before getShieldGain runs, and it
            // is left pointing at the last unit after the loop.
            targeting.targetedUnit = item;
            item.replenishShield(this.getShieldGain());
            // Heat is added per unit through addHeat, so every unit pays heatCost.
            item.addHeat(heatCost);
        }

    }

    public override List<ProjectionStats> GetBoardDryRun() {
        List<ProjectionStats> toReturn = new List<ProjectionStats>();
        foreach (BaseUnit item in gm.cellGridManager.GetCurrentPlayerUnitsWithPayload())
        {
            toReturn.Add(new ProjectionStats(0, item, this.getShieldGainDryRun(item), false));
        }
        return toReturn;
    }

    public override void upgradeCard() {         
		    base.upgradeCard();
            shieldValue +=2;
    }

	public override CardType getCardType() {         return CardType.DEFENSE;     }

	public override CardRarity getCardRarity() {         return CardRarity.COMMON;     }

	public override CardFaction GetCardFaction() {         return CardFaction.INDUSTRIALS;     }
}
