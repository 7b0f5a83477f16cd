/*
 * Tech card that adds heat and plays a buff sound. It then upgrades every card in hand that is not
 * yet upgraded, is upgradeable, and is not a status, curse or ritual card.
 */
using System;
using TbsFramework.Cells;
using TbsFramework.Units;
using UnityEngine;

public class AscendantRefinement : Card
{
    public override void Start()
    {
        base.Start();
    }

    public override void cardAction()
    {
        base.cardAction();
        addHeatCost();
        SoundEffectManager.instance.genericBuff();
        // Upgrade all cards currently in hand (excluding status/curse/ritual)
        foreach (Card c in gm.cardManager.cardsInHand)
        {
            // Checking upgraded first keeps each card from being upgraded twice, whether in this
            // pass or a later play.
            if (!c.upgraded && c.upgradeable && !c.IsStatusOrCurseOrRitual())
            {
                c.upgradeCard();
                // Stats are re-initialised after upgradeCard so the card shows its upgraded
                // values, and the pulse animation marks which cards changed.
                c.initCardStats(true);
                c.cardPulseAnimation();
            }
        }
    }

    public override void applyDamage(object sender, System.EventArgs e)
    {
    }

    public override void upgradeCard()
    {
        base.upgradeCard();
        // Each upgrade lowers the energy cost by 1.
        energyCost--;
    }

    public override Card.CardType getCardType()
    {
        return Card.CardType.TECH;
    }
    public override Card.CardRarity getCardRarity()
    {
        return Card.CardRarity.RARE;
    }

    public override Card.CardFaction GetCardFaction()
    {
        return CardFaction.COUNTER_HORROR;
    }
}
