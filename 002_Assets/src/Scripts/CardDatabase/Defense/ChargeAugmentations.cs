/*
 * Adds charge stacks to the targeted unit, creating its charge status on first use. When the total
 * reaches five or more, it puts a card built from the name releasecharge into hand, set to deplete
 * and to cost no energy. ConditionMet reports whether the actor already holds five or more charge
 * stacks.
 */
using System.Collections.Generic;
using TbsFramework.Grid;
using UnityEngine;

public class ChargeAugmentations : Card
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
            // addStatus returns the new status, which is cast to ChargeTick so stacks can be added
            // right away.
            chargeStatus = (ChargeTick)tickManager.addStatus(targeting.targetedUnit, "chargetick");
        }
        chargeStatus.addStack(statusStacks);
        // The threshold is checked after adding: 3 existing plus 2 added gives 5 and produces the
        // card. Each further play at five or more produces another one.
        if (chargeStatus.getStack() >= 5)
        {
            Card card = gm.cardManager.createCardFromName("releasecharge").GetComponent<Card>();
            card.depleteCard = true;
            card.energyCost = 0;
            List<Card> cards = new List<Card> { card };
            gm.DrawCardsToHandDirectly(cards, true);
        }
    }
    public override bool ConditionMet()
    {
        if (targeting == null) return false;

        BaseUnit actorUnit = targeting.actorUnit;
        if (actorUnit == null) return false;

        ChargeTick chargeStatus = actorUnit.GetComponentInChildren<ChargeTick>();
        if (chargeStatus == null) return false;
        return chargeStatus.getStack() >= 5;
    }
    public override void upgradeCard()
    {
        base.upgradeCard();
        statusStacks += 2;
    }
    public override Card.CardType getCardType()
    {
        return CardType.TECH;
    }

    public override Card.CardRarity getCardRarity()
    {
        return CardRarity.RARE;
    }

    public override Card.CardFaction GetCardFaction()
    {
        return CardFaction.STELLARIUM_UNION;
    }

}
