/*
 * Tech card that turns the player's unspent energy into a later energy gain and draws bonus cards.
 * It records the current energy in a new EnergyGainTick, runs the base play, drains the energy
 * that is left, and raises cardNumBonus by effectTimes.
 */
using DG.Tweening;


public class MachineEfficiency : Card
{
    public override void Start()
    {
        base.Start();
    }

    public override void cardAction()
    {
        // The status is added with no unit, and it stores the energy value read before
        // base.cardAction runs.
        EnergyGainTick tick = (EnergyGainTick)tickManager.addStatus(null, "energygaintick");
        tick.energyGain = gm.playerCurrentEnergy;


        base.cardAction();
 
        SoundEffectManager.instance.genericBuff();
        // Deducts whatever energy remains after the base play, leaving the player at zero.
        gm.deductEnergy(gm.playerCurrentEnergy);

        gm.cardNumBonus += effectTimes;
    }


    public override void upgradeCard()
    {
        base.upgradeCard();
        effectTimes++;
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
        return CardFaction.COUNTER_HORROR;
    }
}
