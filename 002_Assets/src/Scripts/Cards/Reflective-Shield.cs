/*
 * Tech card that gives the targeted unit shield and adds statusStacks reflect stacks to the acting
 * ship. It creates the ship's ReflectTick through tickManager only if the ship has none, so repeat
 * plays stack on one tick.
 */
using TbsFramework.Units;

public class ReflectiveShield : Card {
    public override void Start() {
        base.Start();
    }

    public override void cardAction() {
        base.cardAction();
        
        SoundEffectManager.instance.genericBuff();
        ReflectTick reflectTick = targeting.actorUnit.gameObject.GetComponentInChildren<ReflectTick>();

        if (reflectTick == null) {
            reflectTick = (ReflectTick) tickManager.addStatus(targeting.actorUnit, "reflecttick");
        }

        targeting.targetedUnit.replenishShield(getShieldGain());
        reflectTick.addStack(statusStacks);
    }

    public override void upgradeCard() {
        base.upgradeCard();
        // Adds one reflect stack per play; the shield gain stays the same.
        statusStacks++;
    }

    public override CardType getCardType() {
        return CardType.TECH;
    }

    public override CardRarity getCardRarity() {
        return CardRarity.COMMON;
    }

    public override CardFaction GetCardFaction() {
        return CardFaction.INDUSTRIALS;
    }
}
