/// <summary>
/// Defense card that cools the acting ship by effectTimes heat, gives it shield and adds
/// effectTimes movement points. Its heat projection subtracts the heat it removes.
/// </summary>
public class RedAlert : Card {
    public override void Start() {
        base.Start();
    }

    public override void cardAction() {
        base.cardAction();
        SoundEffectManager.instance.genericBuff();
        SoundEffectManager.instance.shipCooled();
        targeting.actorUnit.removeHeat(effectTimes);
        targeting.actorUnit.replenishShield(getShieldGain());
        targeting.actorUnit.addMovementPoints(effectTimes);
    }

    public override void upgradeCard() {
        base.upgradeCard();
      shieldValue += 2;
        // Adds 2 shield and 2 to effectTimes, which raises both cooling and movement.
        effectTimes += 2;
    }

    public override void setHetCostProjected(BaseUnit selectedShip) {
        // The bar gets the card's heat cost minus effectTimes: heat cost 1 with effectTimes 2
        // projects -1, a net cooling.
        selectedShip.heatProgressBar.updateBar(selectedShip.currentHeat, selectedShip.getHeatCapacity(),
            getHeatCost() - effectTimes);
    }

    public override CardType getCardType() {
        return CardType.DEFENSE;
    }

    public override CardRarity getCardRarity() {
        return CardRarity.EPIC;
    }

    public override CardFaction GetCardFaction() {
        return CardFaction.COUNTER_HORROR;
    }
}
