/*
 * Defense card that turns the acting ship's free heat capacity into shield and then fills that
 * capacity with heat. The heat-bar preview and the shield dry run use the same capacity-minus-heat
 * figure.
 */
using TbsFramework.Cells;
using TbsFramework.Units;
using UnityEngine;

public class DefensiveMeasures : Card
{

    // Start is called before the first frame update
    public override void Start()
    {
        base.Start();
    }

    public override void cardAction()
    {
        base.cardAction();
        SoundEffectManager.instance.shipOverheated();
        // Example: capacity 5 and heat 2 give 3, so with effectTimes 1 the ship gains 3 shield and
        // 3 heat.
        var numDissapated = targeting.actorUnit.getHeatCapacity() - targeting.actorUnit.currentHeat;
        // Heat above capacity makes this negative. The method then stops here, after
        // base.cardAction and the sound, with no shield or heat change.
        if (numDissapated < 0)
        {
            return;
        }
        shieldValue = numDissapated * effectTimes;

        targeting.actorUnit.replenishShield(getShieldGain());

        targeting.actorUnit.addHeat(numDissapated);
    }
    

    public override int GetShieldDryRun(Unit actorUnit)
    {
        return (targeting.actorUnit.getHeatCapacity() - targeting.actorUnit.currentHeat) * effectTimes;
    }

    public override void setHetCostProjected(BaseUnit selectedShip)
    {
        selectedShip.heatProgressBar.updateBar(selectedShip.currentHeat, selectedShip.getHeatCapacity(),
            selectedShip.getAvailableHeatCapacity());
    }

    public override bool canAffordHeat(BaseUnit unit)
    {
        // The card is playable only when no stasis field is active and the ship can take at least
        // 1 heat.
        if (unit.statisFieldEnabled)
        {
            return false;
        }

        if (!unit.canAffordHeat(1))
        {
            return false;
        }

        return true;
    }

    public override void upgradeCard()
    {
        base.upgradeCard();
        effectTimes++;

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
        return CardFaction.COUNTER_HORROR;
    }
}
