/*
 * Defense card that replenishes the targeted unit's shield and draws one laser card from the deck.
 * Each card drawn this way gets one extra range for a turn, with this card's object passed as the
 * source.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class ExternalSensors : Card {
	public override void Start()
	{

		base.Start();
	}


    public override void cardAction() {
        base.cardAction();
        targeting.targetedUnit.replenishShield(this.getShieldGain());
        // The cards actually drawn are returned, so an empty list, with no laser card in the deck,
        // just skips the range bonus.
        List<Card> laserCards = gm.drawFromDeckToHandByAttackType(Card.CardAttackType.LASER, 1);
        foreach (Card item in laserCards) {
            item.addRangeModForATurn(1, this.gameObject);
        }

        this.addHeatCost();
    }


    public override void applyDamage(object sender, System.EventArgs e) {

    }

    public override void upgradeCard() {
        base.upgradeCard();
        shieldValue+=4;
    }

    public override CardType getCardType() {         return CardType.DEFENSE;     }

    public override CardRarity getCardRarity() {         return CardRarity.COMMON;     }

    public override CardFaction GetCardFaction() {         return CardFaction.EXPEDITIONARIES;     }
}
