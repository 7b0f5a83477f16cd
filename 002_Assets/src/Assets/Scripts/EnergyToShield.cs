/*
 * Defense card that restores shield on the targeted unit by the card's shield gain and then adds
 * heat cost. Each upgrade raises the shield value by 2.
 */
using TbsFramework.Cells;
using TbsFramework.Units;
using UnityEngine;

public class EnergyToShield : Card
{

    

    // Start is called before the first frame update
    public override void Start()
    {
        base.Start();
    }

   

    public override void cardAction()
    {
        base.cardAction();

        // The shield goes to targetedUnit, which need not be the acting ship.
        targeting.targetedUnit.replenishShield(getShieldGain());

        addHeatCost();

    }

    public override void upgradeCard()
    {
        base.upgradeCard();
        shieldValue += 2;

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
        return CardFaction.COUNTER_HORROR;
    }
}
