/*
 * Tech card that draws effectTimes cards and gives each drawn card an energy bonus of -1 for a
 * turn, with this card's game object as the source. Upgrading draws one more card.
 */
using UnityEngine;

public class QuantumRevelation : Card
{


    // Start is called before the first frame update
    public override void Start()
    {
        base.Start();
        if (gm != null)
        {

        }

    }

    public override void cardAction()
    {

        base.cardAction();

        SoundEffectManager.instance.genericBuff();
        foreach (Card item in gm.drawFromDeckToHand(effectTimes))
        {
            // Only the cards returned by the draw call get the bonus.
            item.addEnergyBonusForATurn(-1, this.gameObject);
        }


    }

    public override void applyDamage(object sender, System.EventArgs e)
    {

    }

    public override void upgradeCard()
    {
        base.upgradeCard();
        effectTimes++;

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
