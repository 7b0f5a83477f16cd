/*
 * Tech card that draws two cards, or four when any unit on the grid carries a radioactivetick
 * status. ConditionMet uses the same tick count to report whether the bonus applies.
 */
using UnityEngine;
using System.Linq;

public class EvilStrategy : Card {
	public override void Start() {         
		    base.Start();
	}

	public override void cardAction() {
		base.cardAction();
        this.addHeatCost();
        var ticks = cellGrid.GetTicks();
        // Ticks are counted across the whole grid, so one irradiated unit is enough. For example,
        // three radioactive ticks still give 4 draws, not more.
        int count = ticks.Count(s => s.getInternalID() == "radioactivetick");
        int drawCount = 2;
        if (count > 0) {
            drawCount = 4;
        }
        gm.drawFromDeckToHand(drawCount);
	}

    public override bool ConditionMet() {
        var ticks = cellGrid.GetTicks();
        int count = ticks.Count(s => s.getInternalID() == "radioactivetick");
        return count > 0;
    }

	public override void upgradeCard() {
		base.upgradeCard();
		depleteCard = false;
	}

	public override CardType getCardType() {         return CardType.TECH;     }

	public override CardRarity getCardRarity() {         return CardRarity.EPIC;     }

	public override CardFaction GetCardFaction() {         return CardFaction.DOMINION;     }
}
