/*
 * Attack card that depletes every other card in hand and deals attackDamage to the target for each
 * card depleted.
 */
using System;
using System.Collections.Generic;
using TbsFramework.Cells;

public class Redbutton : Card {
    public override void Start() {
        base.Start();
    }

    public override void cardAction() {
        int count = 0;
        // Looping over a copy keeps the loop valid if depleteCard changes cardsInHand.
        foreach (var card in new List<Card>(gm.cardManager.cardsInHand)) {
            if (card != this) {
                gm.cardManager.depleteCard(card);
                count++;
            }
        }

        // No attacking unit is passed. attackDamage 3 with 4 other cards deals 12; with no other
        // cards it deals 0.
        targeting.targetedUnit.DefendHandler(null, getAttackDamage() * count, AttackType.OTHER);
        base.cardAction();
        addHeatCost();
    }

    public override int GetAttackDamageDryRun(TbsFramework.Units.Unit actorUnit, TbsFramework.Units.Unit targetUnit) {
        // Subtracting 1 leaves this card out of the count, assuming it is in hand while the damage
        // is projected.
        int count = new List<Card>(gm.cardManager.cardsInHand).Count - 1;
        return getAttackDamage() * count;
    }

    public override void applyDamage(object sender, EventArgs e) {
    }

    public override void upgradeCard() {
        base.upgradeCard();
        attackDamage += 2;
    }

    public override CardType getCardType() {
        return CardType.ATTACK;
    }

    public override CardRarity getCardRarity() {
        return CardRarity.RARE;
    }

    public override CardFaction GetCardFaction() {
        return CardFaction.COUNTER_HORROR;
    }
}
