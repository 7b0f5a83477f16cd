/*
 * Adds statusStacks stacks of the lock-on status to the targeted unit, creating the status only if
 * the unit has none yet. TargetedSurge checks for this status to double its shield.
 */
using TbsFramework.Cells;
using TbsFramework.Cells.Pathfinding;
using TbsFramework.Units;
using UnityEngine;
using TbsFramework.Units.Abilities;

public class TargetLock : Card
{
    public override void Start()
    {
        base.Start();

    }


    public override void cardAction()
    {
        base.cardAction();
        SoundEffectManager.instance.genericDebuff();
        // Reusing a tick that is already on the unit keeps one tick per unit, with the new stacks
        // added to it.
        LockOnTick lockOnTick = targeting.targetedUnit.gameObject.GetComponentInChildren<LockOnTick>();
        if(lockOnTick == null)
        {
            lockOnTick = (LockOnTick)tickManager.addStatus(targeting.targetedUnit, "lockontick");
        }
        lockOnTick.addStack(statusStacks);
    }

    public override void upgradeCard()
    {
        base.upgradeCard();
        // Upgrading adds one stack per play.
        statusStacks++;
    }

    public override Card.CardType getCardType()
    {
        return Card.CardType.TECH;
    }

    public override Card.CardRarity getCardRarity()
    {
        return Card.CardRarity.COMMON;
    }

    public override Card.CardFaction GetCardFaction()
    {
        return Card.CardFaction.COUNTER_HORROR;
    }
}
