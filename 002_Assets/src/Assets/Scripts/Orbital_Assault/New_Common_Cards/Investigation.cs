/*
 * Common tech card with no effect of its own: playing it runs the base card action and then
 * charges its heat cost, and upgrading changes nothing beyond base.upgradeCard.
 */
using System;
using Mirror;
using TbsFramework.Cells;
using TbsFramework.Grid;
using TbsFramework.Players;
using TbsFramework.UI;
using TbsFramework.UI.Tooltips;
using TbsFramework.Units;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;
public class Investigation : Card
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
    }

    public override void applyDamage(object sender, EventArgs e)
    {
    }

    public override void upgradeCard()
    {
        base.upgradeCard();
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
        return CardFaction.JINXED;
    }
}
