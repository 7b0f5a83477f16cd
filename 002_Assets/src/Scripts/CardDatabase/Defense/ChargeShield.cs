/*
 * Adds charge stacks to the targeted unit, then grants shield equal to the base gain plus
 * effectTimes times the unit's total charge stacks, so the shield grows with stored charge.
 */
using TbsFramework.Grid;
using TbsFramework.Units;
using UnityEngine;

public class ChargeShield : Card
{
    // Start is called before the first frame update
    public override void Start()
    {
        base.Start();
    }

    public override void cardAction()
    {
        base.cardAction();
        ChargeTick chargeStatus = targeting.targetedUnit.GetComponentInChildren<ChargeTick>();
        if (chargeStatus == null)
        {
            chargeStatus = (ChargeTick)tickManager.addStatus(targeting.targetedUnit, "chargetick");
        }
        chargeStatus.addStack(statusStacks);
        if (chargeStatus != null)
        {
            // For example, gain 4, effectTimes 1, and 2 existing stacks plus 3 added gives 4 + 5 =
            // 9.
            targeting.targetedUnit.replenishShield(getShieldGain() + effectTimes * chargeStatus.getStack());
        }
    }

    public override int GetShieldDryRun(Unit actorUnit)
    {
        // The preview counts only the stacks this play adds, so when the unit already holds charge
        // it shows less than cardAction grants.
        return getShieldGain() + effectTimes *statusStacks;
    }

    public override void upgradeCard()
    {
        base.upgradeCard();
        effectTimes++;
    }
    public override Card.CardType getCardType()
    {
        return CardType.DEFENSE;
    }

    public override Card.CardRarity getCardRarity()
    {
        return CardRarity.COMMON;
    }

    public override Card.CardFaction GetCardFaction()
    {
        return CardFaction.STELLARIUM_UNION;
    }

}
