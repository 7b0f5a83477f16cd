/*
 * Adds the card's statusStacks of charge to the targeted unit, creating the charge status if the
 * unit has none. An upgrade raises the stacks by two and marks the card as an initiative card.
 */
using TbsFramework.Grid;
using UnityEngine;

public class ChargeWeapons : Card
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

        ChargeTick chargeStatus = targeting.targetedUnit.GetComponentInChildren<ChargeTick>();
        if (chargeStatus == null)
        {
            // The status is created through the tick manager only on first use; later plays add to
            // the existing status instead.
            chargeStatus = (ChargeTick)tickManager.addStatus(targeting.targetedUnit, "chargetick");
        }
        chargeStatus.addStack(statusStacks);
    }
    public override void upgradeCard()
    {
        base.upgradeCard();
        statusStacks += 2;
        initiativeCard = true;
    }
    public override Card.CardType getCardType()
    {
        return CardType.TECH;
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
