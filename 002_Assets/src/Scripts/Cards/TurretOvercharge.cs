/*
 * A card playable only while at least one turret is on the grid. It adds heat, then upgrades every
 * turret and plays each one's wave effect.
 */
using TbsFramework.Cells;
using TbsFramework.Units;
using UnityEngine;

public class TurretOvercharge : Card
{
    public override void Start()
    {
        base.Start();
    }
    public override void cardAction()
    {
        base.cardAction();
        addHeatCost();
        // ToArray snapshots the turret list before upgrade and waveEffect run on each turret.
        foreach (Turret u in cellGrid.GetTurrets().ToArray())
        {
            u.upgrade();
            u.waveEffect();
        }
    }
    public override void applyDamage(object sender, System.EventArgs e)
    {
    }
    public override void upgradeCard()
    {
        base.upgradeCard();
        // Upgrading stops the card from being depleted when played.
        depleteCard = false;
    }
    public override bool ConditionMet()
    {
        // The card can only be used when the grid has a turret.
        return (cellGrid.GetTurrets().Count > 0);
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
        return CardFaction.CANNON_WARRIORS;
    }
}
