/*
 * Defense card that draws one card from the deck and then gives the targeted unit getShieldGain()
 * shield. It adds no heat.
 */
using TbsFramework.Cells;
using TbsFramework.Units;
using UnityEngine;

public class CalculatedDefence : Card
{
    public override void Start()
    {
        base.Start();
    }
  
    public override void cardAction()
    {
        base.cardAction();
        // The draw happens before the shield is granted.
        gm.drawFromDeckToHand(1);
        targeting.targetedUnit.replenishShield(getShieldGain());
    }
    
    
    public override void upgradeCard()
    {
        base.upgradeCard();
        // Each upgrade adds 4 to the shield value.
        this.shieldValue += 4;
    }

    public override Card.CardType getCardType()
    {
        return Card.CardType.DEFENSE;
    }

    public override Card.CardRarity getCardRarity()
    {
        return Card.CardRarity.COMMON;
    }

    public override Card.CardFaction GetCardFaction()
    {
        return CardFaction.COUNTER_HORROR;
    }
}
