/*
 * Tech card that discards the whole hand and then draws effectTimes cards from the deck.
 */
using UnityEngine;
using TbsFramework.Cells;

//Prepared for Anything

public class PlanB : Card
{
    public override void Start()
    {
        base.Start();
    }

    public override void cardAction()
    {
        base.cardAction();

        // Discarding before drawing keeps the new cards from being thrown away with the old ones.
        gm.cardManager.discardHand(true);
        gm.drawFromDeckToHand(effectTimes);
    }

    public override void upgradeCard()
    {
        base.upgradeCard();
        // After the upgrade, the card is not depleted on play.
        depleteCard = false;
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
        return CardFaction.COUNTER_HORROR;
    }
}
