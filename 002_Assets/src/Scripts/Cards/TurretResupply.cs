/*
 * A card that hands out free attack-turret cards when no turret is on the grid. ConditionMet
 * allows it only in that state. cardAction adds heat, then creates effectTimes 'attackturret'
 * cards at zero energy for a turn, marks them as depleting, and draws them straight into hand.
 */
using System.Collections.Generic;
using TbsFramework.Cells;
using TbsFramework.Units;
using UnityEngine;

public class TurretResupply : Card
{
    public override void Start()
    {
        base.Start();
    }
    public override void cardAction()
    {
        base.cardAction();
        // Heat is added before the turret check, so it is charged even when the method returns
        // early.
        addHeatCost();
        // If any turret exists, no cards are created.
        if (cellGrid.GetTurrets().Count > 0)
        {
            return;
        }
        List<Card> cards = new List<Card>();
        for (int i = 0; i < effectTimes; i++)
        {
            Card c = gm.cardManager.createCardFromName("attackturret").GetComponent<Card>();
            // Start is called by hand on the new card before its energy and deplete flags are set.
            c.Start();
            // This card's gameObject is passed to setEnergyCostZeroForATurn along with the
            // request.
            c.setEnergyCostZeroForATurn(base.gameObject);
            c.depleteCard = true;
            cards.Add(c);
        }
        // All created cards go to hand in one DrawCardsToHandDirectly call.
        gm.DrawCardsToHandDirectly(cards, true);
    }

    public override bool ConditionMet()
    {
        return (cellGrid.GetTurrets().Count == 0);
    }
    public override void applyDamage(object sender, System.EventArgs e)
    {
    }
    public override void upgradeCard()
    {
        base.upgradeCard();
        // Upgrading makes the card cost no energy.
        energyCost = 0;
    }
    public override CardType getCardType()
    {
        return CardType.ATTACK;
    }

    public override CardRarity getCardRarity()
    {
        return CardRarity.COMMON;
    }

    public override CardFaction GetCardFaction()
    {
        return CardFaction.CANNON_WARRIORS;
    }
}
