/*
 * Status card whose effect happens when it is drawn rather than played. It adds statusStacks of
 * SuppressTick to each of the player's ship units, creating the tick through tickManager where a
 * ship has none. Playing it only costs heat.
 */
using TbsFramework.Units;
using UnityEngine;

public class Flanked : Card
{
	public override void Start() {         
		    base.Start();
	}

    public override void cardAction() {         
		    base.cardAction();
		    this.addHeatCost();
	}

    public override void applyDamage(object sender, System.EventArgs e) {         
    }

    public override void upgradeCard() {         
		    base.upgradeCard();
	}

    public override void onCardDrawn() {
        // With no player ships the method returns before base.onCardDrawn, so neither the debuff
        // sound nor the base draw handling runs.
        if (gm.cellGridManager.GetPlayerShipUnitsWithPayload().Count == 0) {
            return;
        }
        SoundEffectManager.instance.genericDebuff();
        foreach (var item in gm.cellGridManager.GetPlayerShipUnitsWithPayload()) {
            if (item == null) {
                continue;
            }
            SuppressTick mineTick = item.gameObject.GetComponentInChildren<SuppressTick>();
            if (mineTick == null) {
                mineTick = (SuppressTick)tickManager.addStatus(item, "suppresstick");
            }
            mineTick.addStack(statusStacks);
            
        }
        base.onCardDrawn();
    }

	public override CardType getCardType() {         return CardType.STATUS;     }

	public override CardRarity getCardRarity() {         return CardRarity.COMMON;     }

	public override CardFaction GetCardFaction() {         return CardFaction.JINXED;     }
}
