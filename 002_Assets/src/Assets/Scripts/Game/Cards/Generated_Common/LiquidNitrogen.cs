/*
 * Tech card that cools the acting ship: it pays its heat cost, then removes effectTimes heat,
 * plays a cooling sound and spawns a cooling effect at the targeted unit. The heat bar preview
 * subtracts effectTimes, so it shows the net change.
 */
using DG.Tweening;
using UnityEngine;
public class LiquidNitrogen : Card
{
    public GameObject coolingEffect;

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
        // Cooling runs after the cost has been added, so the ship ends up with the cost minus
        // effectTimes in heat.
        targeting.actorUnit.removeHeat(effectTimes);

        SoundEffectManager.instance.shipCooled();

        Instantiate(coolingEffect, targeting.targetedUnit.transform.position, targeting.targetedUnit.transform.rotation);

    }

    /// <summary>
    /// The projected change is the heat cost minus effectTimes. With cost 1 and effectTimes 3 it
    /// passes -2, so the bar previews a drop in heat.
    /// </summary>
    public override void setHetCostProjected(BaseUnit selectedShip)
    {
        selectedShip.heatProgressBar.updateBar(selectedShip.currentHeat, selectedShip.getHeatCapacity(), getHeatCost() - effectTimes);
    }

    public override void upgradeCard()
    {
        base.upgradeCard();
        // Each upgrade removes one more point of heat.
        effectTimes++;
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
        return CardFaction.COUNTER_HORROR;
    }
}
