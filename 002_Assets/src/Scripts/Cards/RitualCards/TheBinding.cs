/*
 * A ritual card whose play closes every enemy spawn portal the cell grid manager reports. It deals
 * no damage.
 */
using TbsFramework.Cells;
using UnityEngine;

public class TheBinding : RitualCard
{
    public override void Start()
    {
        base.Start();
    }

    public override void cardAction()
    {
        base.cardAction();
        // Each portal the manager returns is closed in one pass when the card resolves.
        foreach (var p in gm.cellGridManager.GetSpawnEnemyPortals())
        {
            p.Close();
        }
    }

    /// <summary>
    /// Left empty, so any damage callback after playing has no effect for this card.
    /// </summary>
    public override void applyDamage(object sender, System.EventArgs e)
    {
        
    }

    public override void upgradeCard()
    {
        base.upgradeCard();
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
        return CardFaction.RITUAL;
    }
}
