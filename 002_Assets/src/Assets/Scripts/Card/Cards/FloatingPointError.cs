/*
 * Curse card that charges the player 3 credits each time it is drawn and grows its attackDamage by
 * 3, storing the total in customValue. ShouldSaveCustomValue returns true, and Start copies
 * customValue back into attackDamage, so the growth carries over.
 */
using UnityEngine;
using TbsFramework.Units;

public class FloatingPointError : Card {
	public override void Start() {         
            base.Start();
            attackDamage = customValue;
    }

    public override void onCardDrawn()
    {
        SoundEffectManager.instance.genericDebuff();
        ReferenceManager.instance.playerManager.deductCredit(3);
        // For example, a stored value of 6 becomes 9 on the next draw, and customValue is updated
        // to match.
        attackDamage += 3;
        customValue = attackDamage;
        base.onCardDrawn();
    }

    public override bool ShouldSaveCustomValue()
    {
        return true;
    }

    public override void cardAction()
    {
        base.cardAction();
        addHeatCost();
    }

    public override void applyDamage(object sender, System.EventArgs e) {         
    }

    public override void upgradeCard() {         
		    base.upgradeCard();
	}

	public override CardType getCardType() {         return CardType.CURSE;     }

	public override CardRarity getCardRarity() {         return CardRarity.COMMON;     }

	public override CardFaction GetCardFaction() {         return CardFaction.JINXED;     }
}
