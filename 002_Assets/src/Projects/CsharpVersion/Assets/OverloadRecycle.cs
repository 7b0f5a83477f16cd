/*
 * Strategy card whose effect, after the base play, heat cost and a buff sound, is passed to the
 * player manager through addBmAnimated with the key "overloadrecycle"; applyDamage does nothing.
 */
using System;
using UnityEngine;
using TbsFramework.Cells;
using TbsFramework.Units;


public class OverloadRecycle : Card
{
    public override void Start()
    {
        base.Start();

        if (!(gm == null))
        {

        }
    }

    public override void cardAction()
    {
        base.cardAction();

        addHeatCost();

        SoundEffectManager.instance.genericBuff();


        // The card's own transform position is passed along with the key.
        ReferenceManager.instance.playerManager.addBmAnimated("overloadrecycle", transform.position);
    }

    public override void applyDamage(System.Object sender, System.EventArgs e)
    {

    }

    public override void upgradeCard()
    {
        base.upgradeCard();
        // The upgrade marks the card as an initiative card.
        initiativeCard = true;
    }

    public override CardType getCardType()
    {
        return CardType.STRATEGY;
    }

    public override CardRarity getCardRarity()
    {
        return CardRarity.EPIC;
    }

    public override CardFaction GetCardFaction()
    {
        return CardFaction.COUNTER_HORROR;
    }
}
