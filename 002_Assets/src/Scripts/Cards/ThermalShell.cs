/*
 * A defensive card that shields the acting unit and cools it. Playing it adds the card's heat
 * cost, replenishes shield by getShieldGain, removes effectTimes heat and plays a cooling sound.
 * The heat-bar preview shows the net of both.
 */
using TbsFramework.Cells;
using TbsFramework.Units;
using UnityEngine;

public class ThermalShell : Card
{
    public override void Start()
    {
        base.Start();
    }
    public override void cardAction()
    {
        base.cardAction();
        // Heat cost is added before the cooling, and both land in the same play.
        addHeatCost();
        targeting.actorUnit.replenishShield(getShieldGain());
        targeting.actorUnit.removeHeat(effectTimes);
        SoundEffectManager.instance.shipCooled();
    }

    public override void setHetCostProjected(BaseUnit selectedShip)
    {
        // The projected change is the heat cost minus effectTimes. For example, a cost of 2 with
        // effectTimes 3 previews a net -1 heat on the selected ship.
        selectedShip.heatProgressBar.updateBar(selectedShip.currentHeat, selectedShip.getHeatCapacity(), (getHeatCost() - effectTimes));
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
        return CardType.DEFENSE;
    }

    public override CardRarity getCardRarity()
    {
        return CardRarity.COMMON;
    }

    public override CardFaction GetCardFaction()
    {
        return CardFaction.INDUSTRIALS;
    }
}
