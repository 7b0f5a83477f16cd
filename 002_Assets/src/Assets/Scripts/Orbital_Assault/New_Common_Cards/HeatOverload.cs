/*
 * Status card whose effect happens on draw. Start hooks cardDrawn to OnCardDrawn, but only when gm
 * is set. Each draw then plays a debuff sound and adds one heat to every unit returned by
 * GetPlayerShipUnits. Playing the card only runs the base action and charges its heat cost.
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
public class HeatOverload : Card
{
    public override void Start()
    {
        base.Start();

        if (gm != null)
        {
            this.OnCardDrawn += this.cardDrawn;
        }
    }

    public void cardDrawn(object sender, EventArgs e)
    {
        SoundEffectManager.instance.genericDebuff();
        foreach (Unit u in cellGrid.GetPlayerShipUnits())
        {
            // Each player ship unit must be a BaseUnit for this cast to succeed.
            var temp = (BaseUnit)u;
            temp.addHeat(1);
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
