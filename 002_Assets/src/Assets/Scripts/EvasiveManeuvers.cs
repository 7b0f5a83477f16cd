/*
 * Tech card that plays a buff sound and animation and gives the targeted unit statusStacks evasion
 * stacks. Each upgrade adds one stack.
 */
using TbsFramework.Cells;
using TbsFramework.Grid.GridEvents;
using TbsFramework.Units;
using TMPro;
using UnityEngine;

public class EvasiveManeuvers : Card
{
    // Start is called before the first frame update
    public override void Start()
    {
        base.Start();
    }


    public override void cardAction()
    {
        base.cardAction();
        
        SoundEffectManager.instance.genericBuff();

        buffUpAnimation();

        // The unit's existing evasion status is reused when present, so stacks build on one
        // component instead of a new one per play.
        EvasionTick evasionTick = targeting.targetedUnit.gameObject.GetComponentInChildren<EvasionTick>();
        if (evasionTick == null)
        {
            evasionTick = (EvasionTick)tickManager.addStatus(targeting.targetedUnit, "evasiontick");
        }

        evasionTick.addStack(statusStacks);
    }

    

    public override void upgradeCard()
    {
        base.upgradeCard();
        statusStacks++;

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
