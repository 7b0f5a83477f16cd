/*
 * Tech card that makes the most expensive other card in hand cheaper for a turn. It pays heat,
 * plays a buff sound, scans the hand for the highest getEnergyCost, and applies a temporary bonus
 * of -effectTimes with this card's object given as the source.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;


public class LoadBalancer : Card
{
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
        addHeatCost();
        SoundEffectManager.instance.genericBuff();

        
        Card cardToReduce = null;

        // Building this list draws one number from gmRandom for each card in hand, which moves
        // that generator forward.
        var cardsOrdered = new List<Card>(
        gm.cardManager.cardsInHand).OrderBy(
        x => RandomManager.instance.gmRandom.Next(0, 100)).ToList();

        foreach (Card card in gm.cardManager.cardsInHand)
        {
            // Skips the played card, so it can never reduce itself.
            if(card == this)
            {
                continue;
            }

            // The strict comparison keeps the first card found when costs tie. With costs 2, 3, 3
            // in hand order, the first 3 is chosen.
            if (cardToReduce == null || card.getEnergyCost() > cardToReduce.getEnergyCost())
            {
                cardToReduce = card;
            }
        }

        // When the hand holds nothing but this card, nothing is reduced.
        if( cardToReduce != null)
        {
            cardToReduce.addEnergyBonusForATurn(-effectTimes, gameObject);
        }
    }

    public override void applyDamage(object sender, EventArgs e)
    {
    }

    public override void upgradeCard()
    {
        base.upgradeCard();
        // Each upgrade makes the discount one point larger.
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
