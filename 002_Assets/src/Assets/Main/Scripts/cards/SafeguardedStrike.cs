/*
 * Defense card that replenishes the targeted unit's shield and then puts effectTimes homingmissile
 * cards directly into the hand; heat is added last.
 */
using System.Collections.Generic;
using TbsFramework.Cells;
using UnityEngine;

public class SafeguardedStrike : Card
{
    public override void Start()
    {
        base.Start();
    }

    public override void cardAction()
    {
        base.cardAction();
        targeting.targetedUnit.replenishShield(getShieldGain());
        List<Card> cards = new List<Card>();
        for (int i = 0; i < effectTimes; i++)
        {
            Card card = gm.cardManager.createCardFromName("homingmissile").GetComponent<Card>();

            // The upgrade flag is only ever set, never cleared, so an unupgraded card leaves the
            // new card's default as it is.
            if (upgraded)
                card.upgraded = true;

            cards.Add(card);
        }

        gm.DrawCardsToHandDirectly(cards, true);

        addHeatCost();
    }

    public override void upgradeCard()
    {
        base.upgradeCard();
        // The upgrade adds one more homing missile card.
        effectTimes++;
    }

    override public CardType getCardType()
    {
        return CardType.DEFENSE;
    }

    override public CardRarity getCardRarity()
    {
        return CardRarity.COMMON;
    }

    public override CardFaction GetCardFaction()
    {
        return CardFaction.ASTRO_MEGACORP;
    }
}
