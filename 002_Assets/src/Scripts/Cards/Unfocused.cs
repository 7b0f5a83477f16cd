/*
 * A curse card that, when drawn, discards one random other card from hand using the battle random
 * generator. Playing it only charges heat.
 */
using System.Collections.Generic;
using System.Linq;
using TbsFramework.Cells;
using UnityEngine;

public class Unfocused : Card
{
    public override void Start()
    {
        base.Start();
    }
    public override void onCardDrawn()
    {
        CardManager cardManager = ReferenceManager.instance.cardManager;
        // The card itself is excluded, so it never discards itself. When it is the only card in
        // hand, nothing happens.
        List<Card> cards = cardManager.cardsInHand.Where(x => x != this).ToList();
        if (cards.Count > 0)
        {
            // Next(0, Count) returns an index from 0 to Count-1. For example, with three other
            // cards it picks index 0, 1 or 2.
            Card card = cards[RandomManager.instance.battleRandom.Next(0, cards.Count)];
            if (card != null)
            {
                SoundEffectManager.instance.curseCardTrigger();
                cardManager.discardCard(card);
            }
        }
        // The base draw handling runs after the discard.
        base.onCardDrawn();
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
    }

    public override CardType getCardType()
    {
        return CardType.STATUS;
    }

    public override CardRarity getCardRarity()
    {
        return CardRarity.COMMON;
    }
    public override CardFaction GetCardFaction()
    {
        return CardFaction.JINXED;
    }
}
