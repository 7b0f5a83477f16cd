/*
 * Tech card that doubles the damage of every proximity mine the cell grid returns at the moment of
 * play; mines created later keep their own damage.
 */
using System.Collections.Generic;
using UnityEngine;
using TbsFramework.Units;
using TbsFramework.Cells;


public class OverloadMines : Card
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

        SoundEffectManager.instance.genericBuff();

        List<ProximityMineUnit> mines = cellGrid.GetMineUnits();

        // The loop walks an array copy of the list; a mine at 5 damage goes to 10, and a second
        // play takes it to 20.
        foreach (var mine in mines.ToArray())
        {
            mine.setDamage(mine.getDamage() * 2);
        }
    }

    public override void upgradeCard()
    {
        base.upgradeCard();
        // The upgrade lowers the energy cost by one.
        energyCost -= 1;
    }

    public override CardType getCardType()
    {
        return CardType.TECH;
    }

    public override CardRarity getCardRarity()
    {
        return CardRarity.EPIC;
    }

    public override CardFaction GetCardFaction()
    {
        return CardFaction.ASTRO_MEGACORP;
    }
}
