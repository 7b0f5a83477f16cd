/*
 * A tech card whose play only spends heat. Its effect comes through drawCard, which names a
 * proximity mine card to draw while this card sits in the deck. Upgrading makes it cost no energy.
 */
using TbsFramework.Cells;
using UnityEngine;

public class MineSynthesizer : Card, DrawCardNameInterface
{
    public override void Start()
    {
        base.Start();
    }

    public override void cardAction()
    {
        base.cardAction();

        addHeatCost();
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
        return CardRarity.RARE;
    }

    public override CardFaction GetCardFaction()
    {
        return CardFaction.ASTRO_MEGACORP;
    }

    /// <summary>
    /// Returns the empty string whenever this card is not found in the deck.
    /// </summary>
    public string drawCard(){
        if(gm.cardManager.deck.Contains(this)){
            return "proximitymine";
        }
        else
        {
            return "";
        }
    }
}
