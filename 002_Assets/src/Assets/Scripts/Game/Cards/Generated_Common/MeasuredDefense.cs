/*
 * Defense card that replenishes the target's shield, and costs no energy for a turn whenever any
 * slow status exists on the grid. It checks for that status each time the tick manager reports an
 * added status and when the card is drawn. ConditionMet uses the same count for the card's
 * condition test.
 */
using System;
using System.Linq;

public class MeasuredDefense : Card
{
    public override void Start()
    {
        base.Start();
        if (gm != null)
        {
            // Subscribes only when gm is set, so the card reacts to statuses added anywhere, even
            // while it is not in hand.
            tickManager.TickAdded += statusAdded;
        }
    }

    public void statusAdded(object sender, EventArgs e)
    {
        // Counts every tick on the grid whose internal id is "slowtick", whichever unit carries
        // it.
        int numSlowTicks = cellGrid.GetTicks().Count(s => s.getInternalID() == "slowtick");

        if (numSlowTicks > 0)
        {
            setEnergyCostZeroForATurn(gameObject);

            // Card playability is refreshed only when this card is in hand; elsewhere the cost
            // change waits until it is drawn.
            if(gm.cardManager.cardsInHand.Contains(this))
            {//refresh if needed
                gm.setCardsPlayableState();
            }
        }
    }

    public override void onCardDrawn()
    {
        base.onCardDrawn();

        // Repeats the slow check on draw, so a card drawn while a slow status already exists
        // starts at zero cost.
        int numSpeedTicks = cellGrid.GetTicks().Count(s => s.getInternalID() == "slowtick");

        if (numSpeedTicks > 0)
        {
            setEnergyCostZeroForATurn(gameObject);
        }
    }

    public override void cardAction()
    {
        base.cardAction();

        addHeatCost();

        targeting.targetedUnit.replenishShield(getShieldGain());
    }

    public override void applyDamage(object sender, EventArgs e)
    {
    }

    public override void upgradeCard()
    {
        base.upgradeCard();
        // Each upgrade adds 2 to the shield value.
        shieldValue += 2;
    }

    public override bool ConditionMet()
    {
        int numSpeedTicks = cellGrid.GetTicks().Count(s => s.getInternalID() == "slowtick");

        return numSpeedTicks > 0;
    }

    public override CardType getCardType()
    {
        return CardType.DEFENSE;
    }

    public override CardRarity getCardRarity()
    {
        return CardRarity.COMMON;
    }
    
    public override CardFaction GetCardFaction()
    {
        return CardFaction.EXPEDITIONARIES;
    }
}
