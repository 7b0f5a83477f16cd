/*
 * Defense card that gives the targeted unit shield and places PoisonedShieldTick stacks on the
 * acting unit, creating the status if it is missing. When the tick fires depends on the target's
 * side: a target with PlayerNumber 1 turns tickAtStartOfTurn off, and any other target turns it
 * on.
 */
using UnityEngine;
using TbsFramework.Cells;

//HMS Gryffon

public class PoisonedShield : Card
{
    public override void Start()
    {
        base.Start();

        if (!(gm == null))
        {

        }
    }

    public override void cardAction()
    {
        base.cardAction();

        addHeatCost();

        SoundEffectManager.instance.genericBuff();

        // The status belongs to the actor, while the shield goes to the target.
        PoisonedShieldTick poisonedshieldtick = targeting.actorUnit.gameObject.GetComponentInChildren<PoisonedShieldTick>();
        if (poisonedshieldtick == null)
        {
            poisonedshieldtick = (PoisonedShieldTick)tickManager.addStatus(targeting.actorUnit, "poisonedshieldtick");
        }

        targeting.targetedUnit.replenishShield(getShieldGain());
        poisonedshieldtick.addStack(statusStacks);

        // The flag is set on every play, overwriting the value an existing tick had.
        if (targeting.targetedUnit.PlayerNumber == 1)
        {
            poisonedshieldtick.tickAtStartOfTurn = false;
        }
        else
        {
            poisonedshieldtick.tickAtStartOfTurn = true;
        }
    }

    public override void upgradeCard()
    {
        base.upgradeCard();
        // The upgrade adds two shield and one stack.
        shieldValue += 2;
        statusStacks += 1;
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
        return CardFaction.DOMINION;
    }
}
