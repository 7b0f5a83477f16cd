/*
 * Tech card that adds one radioactive coating stack to the targeted unit. It creates the
 * RadioactiveCoatingTick through tickManager only if the unit has none, so repeated plays build up
 * on one tick.
 */
using TbsFramework.Cells;
using TbsFramework.Units;

public class RadioactiveCoating : Card {
    public override void Start() {
        base.Start();
    }

    public override void cardAction() {
        base.cardAction();
        addHeatCost();
        SoundEffectManager.instance.genericBuff();
        RadioactiveCoatingTick radioactiveCoatingTick =
            targeting.targetedUnit.gameObject.GetComponentInChildren<RadioactiveCoatingTick>();

        if (radioactiveCoatingTick == null) {
            radioactiveCoatingTick =
                (RadioactiveCoatingTick) tickManager.addStatus(targeting.targetedUnit.gameObject.GetComponent<Unit>(),
                    "radioactivecoatingtick");
        }

        // Each play adds exactly one stack; the upgrade lowers the energy cost instead.
        radioactiveCoatingTick.addStack(1);
    }

    public override void upgradeCard() {
        base.upgradeCard();
        energyCost--;
    }

    public override CardType getCardType() {
        return CardType.TECH;
    }

    public override CardRarity getCardRarity() {
        return CardRarity.COMMON;
    }

    public override CardFaction GetCardFaction() {
        return CardFaction.DOMINION;
    }
}
