/*
 * Rare tech card that, when played, turns on heatSeeking for every mine unit the grid currently
 * reports; its upgrade makes it one energy cheaper.
 */
using System.Linq;
using Mirror;
using TbsFramework.Cells;
using TbsFramework.Grid;
using TbsFramework.Players;
using TbsFramework.UI;
using TbsFramework.UI.Tooltips;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;
public class HeatseekingMines : Card
{
    public override void Start()
    {
        base.Start();
    }

    public override void cardAction()
    {
        base.cardAction();
        
        SoundEffectManager.instance.magnetizeMines();
        // ToArray copies the mine collection before the loop, and the foreach cast requires each
        // mine to be a ProximityMineUnit.
        foreach (ProximityMineUnit m in cellGrid.GetMineUnits().ToArray())
        {
            m.heatSeeking = true;
        }
    }

    public override void upgradeCard()
    {
        base.upgradeCard();
        energyCost -= 1;
    }

    public override CardType getCardType()
    {
        return CardType.TECH;
    }

    public override CardRarity getCardRarity()
    {
        return CardRarity.RARE;
    }

    public override CardFaction GetCardFaction()
    {
        return CardFaction.ASTRO_MEGACORP;
    }
}
