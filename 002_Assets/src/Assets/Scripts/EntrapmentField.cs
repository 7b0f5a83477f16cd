/*
 * Tech card that gives the targeted unit statusStacks engine-lock stacks, reusing the unit's
 * existing engine-lock status when there is one.
 */
using TbsFramework.Cells;
using TbsFramework.Grid.GridEvents;
using TbsFramework.Units;
using TMPro;
using UnityEngine;

public class EntrapmentField : Card
{
    // Start is called before the first frame update
    public override void Start()
    {
        base.Start();
    }


    public override void cardAction()
    {
        base.cardAction();
        SoundEffectManager.instance.genericDebuff();
        // Checking the children first keeps one status per unit, and the new stacks are added to
        // it.
        EngineLockTick engineLockTick = targeting.targetedUnit.gameObject.GetComponentInChildren<EngineLockTick>();
        if (engineLockTick == null)
        {
            engineLockTick = (EngineLockTick)tickManager.addStatus(targeting.targetedUnit, "enginelocktick");
        }

        engineLockTick.addStack(statusStacks);
    }

    

    public override void upgradeCard()
    {
        base.upgradeCard();
        // The upgrade assigns 2 rather than adding to the count, so a second upgrade still leaves
        // 2.
        statusStacks = 2;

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
