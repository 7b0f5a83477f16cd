/*
 * Tech card that draws effectTimes cards and lowers each drawn card's energy cost by 1, with this
 * card as the source of the discount.
 */
using System;

public class ReactorDraw : Card {
    public override void Start() {
        base.Start();
    }

    public override void cardAction() {
        base.cardAction();
        addHeatCost();
        
       SoundEffectManager.instance.genericBuff();

        foreach (var card in gm.drawFromDeckToHand(effectTimes))
        {
            card.addEnergyCostBonus(-1, this.gameObject);
        }
    }

    public override void applyDamage(object sender, EventArgs e)
    {
       
    }

    public override void upgradeCard() {
        base.upgradeCard();
        // One more draw means one more discounted card.
        effectTimes++;
    }
    
    
    public override CardType getCardType() {
        return CardType.TECH;
    }

    public override CardRarity getCardRarity() {
        return CardRarity.COMMON;
    }

    public override CardFaction GetCardFaction() {
        return CardFaction.COUNTER_HORROR;
    }
}
