/*
 * Strategy card that pays its heat cost, plays a buff sound and asks the player manager to add the
 * "laserefficiency" effect with an animation starting at the card's position. The card itself
 * deals no damage, and upgrading it lowers its energy cost by one.
 */
using System;
using DG.Tweening;


public class LaserEfficiency : Card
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

        // The string id picks which effect the player manager adds, so it must match the name that
        // manager looks up.
        ReferenceManager.instance.playerManager.addBmAnimated("laserefficiency", transform.position);
    }

    public override void applyDamage(object sender, EventArgs e)
    {
    }

    public override void upgradeCard()
    {
        base.upgradeCard();
        energyCost -=1;
    }

    public override CardType getCardType()
    {
        return CardType.STRATEGY;
    }

    public override CardRarity getCardRarity()
    {
        return CardRarity.RARE;
    }

    public override CardFaction GetCardFaction()
    {
        return CardFaction.EXPEDITIONARIES;
    }
}
