/*
 * Spends heat and plays a buff sound, then asks every card in hand to drop its heat cost to zero
 * for a turn. Each card is given this card's game object as the source. Upgrading removes the
 * energy cost.
 */
using TbsFramework.Cells;
using UnityEngine;

public class NullHeat : Card
{
    // Start is called before the first frame update
    public override void Start()
    {
        base.Start();
    }

    public override void cardAction()
    {
        base.cardAction();

        addHeatCost();

        SoundEffectManager.instance.genericBuff();

        // The hand is read after base.cardAction and the heat cost have run.
        foreach (Card card in gm.cardManager.cardsInHand){
            card.setHeatCostZeroForATurn(this.gameObject);
        }
    }

    public override void applyDamage(object sender, System.EventArgs e)
    {
        
    }

    public override void upgradeCard()
    {
        base.upgradeCard();
        energyCost = 0;
    }

    public override CardType getCardType()
    {
        return CardType.TECH;
    }

    public override CardRarity getCardRarity()
    {
        return CardRarity.COMMON;
    }

    public override CardFaction GetCardFaction()
    {
        return CardFaction.COUNTER_HORROR;
    }
}
