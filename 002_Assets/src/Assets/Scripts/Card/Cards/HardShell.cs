/*
 * Defense card that adds shield equal to what the target already has. It sets shieldValue to the
 * target's current shield and passes it to getShieldGain, and GetShieldDryRun sets the same value
 * before projecting.
 */
using TbsFramework.Units;
using UnityEngine;

public class HardShell : Card
{
    public override void Start() {         
		    base.Start();
	}


    public override void cardAction() {         
		    base.cardAction();
            // shieldValue is overwritten on every play; for example, 5 current shield gives a base
            // gain of 5.
            shieldValue = targeting.targetedUnit.currentShield;
            targeting.targetedUnit.replenishShield(this.getShieldGain());
            this.addHeatCost();
    }

    public override int GetShieldDryRun(Unit actorUnit) {
        shieldValue = targeting.targetedUnit.currentShield;
        return base.GetShieldDryRun(actorUnit);
    }

    public override void upgradeCard() {         
		    base.upgradeCard();
            energyCost-=1;
	}

	public override CardType getCardType() {         return CardType.DEFENSE;     }

	public override CardRarity getCardRarity() {         return CardRarity.COMMON;     }

	public override CardFaction GetCardFaction() {         return CardFaction.INDUSTRIALS;     }
}
